using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>
/// The settings and dialog of the UART presenter, and what the dialog asks of it.
/// </summary>
internal partial class SerialSettingsPresenter
{
  private UartDecoderSettings _settings;
  private UartSettingsDialog _parameterWizard;

  public List<int> BaudRates
  {
    get { return new List<int>(UartPacketDecoder.StandardBaudRates); }
  }

  public int BaudRate
  {
    get { return (int)_settings.BitRate; }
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
