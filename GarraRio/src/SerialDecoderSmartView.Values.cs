using System.Windows.Forms;

/// <summary>
/// The settings' values held by the UART smart view, and what its settings and panel ask of it.
/// </summary>
internal partial class SerialDecoderSmartView
{
  private UartDecoderSettings _settings;
  private Channel2 _channel;
  private int _timingIndex;
  private bool _isReady;
  private Velbebex.GarraRio.SerialDecoding.PacketDecoderBase.DecoderOptions _displayOptions;

  /// <summary>The baud rate and threshold as edited; OK takes them into the settings.</summary>
  public float BitRate
  {
    get { return _serialUARTLogic.BitRate; }
  }

  public float Threshold
  {
    get { return _serialUARTLogic.Threshold; }
  }

  /// <summary>The settings panel.</summary>
  public Control a()
  {
    return _serialUARTWizardControl;
  }

  /// <summary>Whether the bit rate and the framing values are usable.</summary>
  public bool c()
  {
    return _serialUARTLogic != null && _serialUARTLogic.BitRate > 0 && _serialUARTLogic.IsValid;
  }

  /// <summary>Accepts the edited values into the settings; false when they are not usable.</summary>
  public bool d()
  {
    if (!c())
      return false;
    _serialUARTLogic.SaveToSettings();
    return true;
  }

  public void mge()
  {
    UpdateControls();
  }

  /// <summary>A popup that waits for validation is closed when pending is false.</summary>
  public void SetValidationPending(bool pending)
  {
    if (!pending && _serialUARTLogic != null && _serialUARTLogic.ParameterWizard != null)
      _serialUARTLogic.ParameterWizard.Hide();
  }

  public void SetBitRate(string text)
  {
    _serialUARTLogic.SetBaudRate(text);
  }

  public void SetThreshold(string text)
  {
    _serialUARTLogic.SetThreshold(text);
  }

  public void SetDataLength(object value)
  {
    _serialUARTLogic.SetDataBitCount(value);
  }

  private void DisplayMessage(string message)
  {
    _lastProtocol = message;
    ShowLastProtocol();
  }

  private void RefreshDisplay()
  {
    UpdateControls();
  }
}
