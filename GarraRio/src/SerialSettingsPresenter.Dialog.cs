using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>
/// The settings and dialog of the UART presenter, and what the dialog asks of it.
/// </summary>
internal partial class SerialSettingsPresenter
{
  private UartDecoderSettings _settings;
  private UartSettingsDialog _parameterWizard;
  private float _baudRate;
  private float _tempBaudRate;
  private float _threshold;

  public List<int> BaudRates
  {
    get { return new List<int>(UartPacketDecoder.StandardBaudRates); }
  }

  /// <summary>The baud rate as edited, taken into the settings with the other values.</summary>
  public int BaudRate
  {
    get { return (int)_baudRate; }
  }

  public float BitRate
  {
    get { return _baudRate; }
  }

  /// <summary>The threshold (volts) as edited.</summary>
  public float Threshold
  {
    get { return _threshold; }
  }

  /// <summary>Takes a chosen or typed baud rate when it is a positive number.</summary>
  public void SetBaudRate(object value)
  {
    float rate;
    if (value != null && DecoderSetting.TryParse(value.ToString(), out rate) && rate > 0)
      _baudRate = rate;
  }

  /// <summary>Takes a typed threshold when it is a number.</summary>
  public void SetThreshold(string text)
  {
    float volts;
    if (DecoderSetting.TryParse(text, out volts))
      _threshold = volts;
  }

  private void LoadRateAndThreshold()
  {
    _baudRate = _settings.BitRate;
    _threshold = _settings.Threshold;
  }

  /// <summary>
  /// Reads the stored values again and shows them in the dialog.
  /// </summary>
  public void RefreshSettings()
  {
    ReloadCurrentValues();
    UpdateWizardView();
  }

  /// <summary>
  /// Stores the dialog's values in the settings when they are all usable.
  /// </summary>
  public bool Apply()
  {
    if (!IsValid)
      return false;
    SaveToSettings();
    return true;
  }

  public void Revert()
  {
    RestoreState();
  }

  public void ShowHelp()
  {
    HelpService.ShowHelp(HelpNavigator.Topic, "SerialDecodingUART.htm");
  }
}
