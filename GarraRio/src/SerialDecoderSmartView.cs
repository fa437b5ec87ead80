using System.Collections.Generic;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// A private implementation class which deals with the logic around the UART.
/// </summary>
internal partial class SerialDecoderSmartView
{
  #region Fields
  /// <summary>
  /// A reference to the UI Control
  /// </summary>
  private SerialSettingsPanel _serialUARTWizardControl;
  /// <summary>
  /// A reference to the front logic object
  /// </summary>
  private SerialSettingsPresenter _serialUARTLogic;
  /// <summary>
  /// Indicates whether automatic detection is enabled.
  /// </summary>
  private bool _autoDetectEnabled;
  /// <summary>
  /// Indicates whether the smart view is interactive.
  /// </summary>
  private bool _isInteractive;
  /// <summary>
  /// Stores the bit timing index taken from the settings
  /// </summary>
  private int _bitTimingIndex;
  /// <summary>
  /// Stores the most recent protocol display string
  /// </summary>
  private string _lastProtocol;
  /// <summary>
  /// Stores the last protocol display string that showed an auto-detection message to the user
  /// </summary>
  private KeyValuePair<string, AutoDetectionMessageType> _lastAutoDetectionUserMessage;
  /// <summary>
  /// Stores the second most recent protocol display string that showed an auto-detection message to the user
  /// </summary>
  private KeyValuePair<string, AutoDetectionMessageType> _penultimateAutoDetectionUserMessage;
  /// <summary>
  /// Indicates if this object has been released.
  /// </summary>
  private bool _softDispose;
  #endregion

  #region Properties
  /// <summary>
  /// Gets the settings
  /// </summary>
  public UartDecoderSettings Settings
  {
    get { return _settings; }
  }

  /// <summary>
  /// Gets the control
  /// </summary>
  public SerialSettingsPanel Control
  {
    get { return _serialUARTWizardControl; }
  }

  /// <summary>
  /// Gets the name of the current protocol
  /// </summary>
  public string ProtocolName
  {
    // This reads _settings, which is null after Release.
    get { return _settings.Protocol; }
  }

  /// <summary>
  /// Gets whether automatic detection is enabled.
  /// </summary>
  public bool AutoDetectEnabled
  {
    get { return _autoDetectEnabled; }
  }

  /// <summary>
  /// Gets or sets whether the smart view is interactive.
  /// </summary>
  public bool IsInteractive
  {
    get { return _isInteractive; }
    set { _isInteractive = value; }
  }

  /// <summary>
  /// Gets the reference to the UART Front logic object.
  /// </summary>
  internal SerialSettingsPresenter Front
  {
    get { return _serialUARTLogic; }
  }

  /// <summary>
  /// Gets the last auto-detection message shown to the user.
  /// </summary>
  public KeyValuePair<string, AutoDetectionMessageType> FirstMessage
  {
    get { return _lastAutoDetectionUserMessage; }
  }

  /// <summary>
  /// Gets the second most recent auto-detection message shown to the user.
  /// </summary>
  public KeyValuePair<string, AutoDetectionMessageType> SecondMessage
  {
    get { return _penultimateAutoDetectionUserMessage; }
  }
  #endregion

  #region Construction
  public SerialDecoderSmartView(UartDecoderSettings settings)
  {
    _settings = settings;
    // _settings must be assigned first because the panel's constructor reads ProtocolName. The
    // dialog is attached only after the presenter, which creates it, exists.
    _serialUARTWizardControl = new SerialSettingsPanel(this);
    // Auto detection is taken from IsEnabled and the interactive flag from IsModified.
    _autoDetectEnabled = ((DecoderSettingsBase)_settings).IsEnabled;
    _isInteractive = ((DecoderSettingsBase)_settings).IsModified;
    _bitTimingIndex = ((DecoderSettingsBase)_settings).BitTimingIndex;
    _channel = _settings.GetChannel();
    _timingIndex = _settings.BitTimingIndex;
    _isReady = _settings.IsReady;
    _displayOptions = _settings.DisplayOptions;
    _serialUARTLogic = new SerialSettingsPresenter(_settings, this);
    _serialUARTWizardControl.SetSettingsDialog(_serialUARTLogic.ParameterWizard);
    _softDispose = false;
  }
  #endregion

  #region Methods
  /// <summary>
  /// Reloads every value from the settings.
  /// </summary>
  public void ReloadAll()
  {
    _autoDetectEnabled = ((DecoderSettingsBase)_settings).IsEnabled;
    _isInteractive = ((DecoderSettingsBase)_settings).IsModified;
    _bitTimingIndex = ((DecoderSettingsBase)_settings).BitTimingIndex;
    _channel = _settings.GetChannel();
    _timingIndex = _settings.BitTimingIndex;
    _isReady = _settings.IsReady;
    _displayOptions = _settings.DisplayOptions;
    if (_serialUARTLogic != null)
    {
      // ReloadAll also clears the released flag, while RefreshSmartView leaves it unchanged.
      _serialUARTLogic.LoadFromSettings();
    }
    _softDispose = false;
  }

  /// <summary>
  /// Refreshes the values from the settings.
  /// </summary>
  public void RefreshSmartView()
  {
    _autoDetectEnabled = ((DecoderSettingsBase)_settings).IsEnabled;
    _isInteractive = ((DecoderSettingsBase)_settings).IsModified;
    _bitTimingIndex = ((DecoderSettingsBase)_settings).BitTimingIndex;
    _channel = _settings.GetChannel();
    _timingIndex = _settings.BitTimingIndex;
    _isReady = _settings.IsReady;
    _displayOptions = _settings.DisplayOptions;
    if (_serialUARTLogic != null)
    {
      _serialUARTLogic.ReloadCurrentValues();
    }
  }

  /// <summary>
  /// Shows the settings error message and resets the values to their defaults.
  /// </summary>
  public void ShowErrorAndReset()
  {
    DisplayMessage(Velbebex.GarraRio.Properties.Resources.SerialSettingsErrorText + " " + Velbebex.GarraRio.Properties.Resources.SerialSettingsResetText);
    RefreshDisplay();
    if (_serialUARTLogic != null)
    {
      // This resets only the presenter's working values. The settings change only when the
      // presenter saves them.
      _serialUARTLogic.Reload();
    }
  }

  public void SetAutoDetectEnabled(bool enabled)
  {
    // This is held only in this object and is not written back to the settings.
    _autoDetectEnabled = enabled;
  }

  public void SetValidationFlag(bool value)
  {
    // This is held only in this object and is not written back to the settings.
    _isInteractive = value;
  }

  /// <summary>
  /// Releases the front logic, the control and the settings.
  /// </summary>
  public void Release()
  {
    if (_serialUARTLogic != null)
    {
      // The presenter is released before the control, and the presenter disposes the dialog the
      // panel also refers to.
      _serialUARTLogic.Release();
      _serialUARTLogic = null;
    }

    if (_serialUARTWizardControl != null)
    {
      _serialUARTWizardControl.Dispose();
      _serialUARTWizardControl = null;
    }

    _settings = null;
    // This marks the object as released. Members that read _settings must not be used after this.
    _softDispose = true;
  }

  /// <summary>
  /// Tells the settings' listener that the channels changed.
  /// </summary>
  private void NotifyChannelUpdate()
  {
    if (_settings.ParentCallback != null)
    {
      // The listener is called with a null argument.
      _settings.ParentCallback.Invoke(null);
    }
  }

  /// <summary>
  /// Refreshes the control and the front logic.
  /// </summary>
  private void UpdateControls()
  {
    if (_serialUARTWizardControl != null)
    {
      _serialUARTWizardControl.RefreshAll();
    }

    if (_serialUARTLogic != null)
    {
      _serialUARTLogic.RefreshSettings();
    }
  }

  /// <summary>
  /// Shows the most recent protocol string and refreshes the control.
  /// </summary>
  private void ShowLastProtocol()
  {
    if (_serialUARTWizardControl != null)
    {
      _serialUARTWizardControl.ShowMessage(_lastProtocol);
      _serialUARTWizardControl.RefreshAll();
      _serialUARTWizardControl.RefreshLayout();
      // The channel notification is sent only when the control still exists.
      NotifyChannelUpdate();
    }
  }
  #endregion
}
