using System;
using System.Collections.Generic;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// Holds the user selectable UART settings and keeps them in step with the decoder settings
/// </summary>
internal partial class SerialSettingsPresenter
{
  #region Fields
  /// <summary>
  /// The reference to the smart view that this object is related to
  /// </summary>
  private readonly SerialDecoderSmartView _parentSmartView;
  /// <summary>
  /// Idle State Type
  /// </summary>
  private SerialUARTIdleState _idleState;
  /// <summary>
  /// The allowable idle state types
  /// </summary>
  private readonly ChannelSettings _idleStateTypes;
  /// <summary>
  /// The temp idle state value; use this until the changes are confirmed by the user
  /// </summary>
  private SerialUARTIdleState _tempIdleState;
  /// <summary>
  /// Number of data bits in each word
  /// </summary>
  private int _dataBits;
  /// <summary>
  /// The temp data bits value; use this until the changes are confirmed by the user
  /// </summary>
  private int _tempDataBits;
  /// <summary>
  /// Number of stop bits in each word
  /// </summary>
  private int _stopBits;
  /// <summary>
  /// The temp stop bits value; use this until the changes are confirmed by the user
  /// </summary>
  private int _tempStopBits;
  /// <summary>
  /// Parity Code Type
  /// </summary>
  private SerialUARTParityDefinition _parityDefinition;
  /// <summary>
  /// The allowable parity code types
  /// </summary>
  private readonly ChannelSettings _parityDefinitions;
  /// <summary>
  /// The temp parity code value; use this until the changes are confirmed by the user
  /// </summary>
  private SerialUARTParityDefinition _tempParityDefinitions;
  /// <summary>
  /// Sent bit order Type
  /// </summary>
  private SerialBitOrdering _bitOrdering;
  /// <summary>
  /// The allowable sent bit order types
  /// </summary>
  private readonly ChannelSettings _bitOrderingTypes;
  /// <summary>
  /// The temp sent bit order value; use this until the changes are confirmed by the user
  /// </summary>
  private SerialBitOrdering _tempBitOrdering;
  #endregion

  #region Properties
  /// <summary>
  /// Gets the reference to the settings
  /// </summary>
  public UartDecoderSettings Settings
  {
    get { return _settings; }
  }

  /// <summary>
  /// Gets the reference to the dialog handling the user selectable parameters
  /// </summary>
  public UartSettingsDialog ParameterWizard
  {
    get { return _parameterWizard; }
  }

  /// <summary>
  /// Gets the idle state. SerialUARTIdleState.None means no usable idle state is set, and IsValid
  /// then returns false.
  /// </summary>
  public SerialUARTIdleState IdleState
  {
    get { return _idleState; }
  }

  /// <summary>
  /// Gets the number of data bits
  /// </summary>
  public int DataBits
  {
    get { return _dataBits; }
  }

  /// <summary>
  /// Gets the number of stop bits
  /// </summary>
  public int StopBits
  {
    get { return _stopBits; }
  }

  /// <summary>
  /// Gets the parity code type
  /// </summary>
  public SerialUARTParityDefinition ParityDefinition
  {
    get { return _parityDefinition; }
  }

  /// <summary>
  /// Gets the sent bit order type
  /// </summary>
  public SerialBitOrdering BitOrder
  {
    get { return _bitOrdering; }
  }

  /// <summary>
  /// Gets the allowable idle state types
  /// </summary>
  public ChannelSettings IdleStateTypes
  {
    get { return _idleStateTypes; }
  }

  /// <summary>
  /// Gets the list of selectable data bit counts
  /// </summary>
  public List<int> DataBitOptions
  {
    get { return _settings.GetDataBitOptions(); }
  }

  /// <summary>
  /// Gets the list of selectable stop bit counts
  /// </summary>
  public List<int> StopBitOptions
  {
    get { return _settings.GetStopBitOptions(); }
  }

  /// <summary>
  /// Gets allowable parity definition types
  /// </summary>
  public ChannelSettings ParityOptions
  {
    get { return _parityDefinitions; }
  }

  /// <summary>
  /// Gets allowable bit ordering types
  /// </summary>
  public ChannelSettings BitOrderOptions
  {
    get { return _bitOrderingTypes; }
  }

  /// <summary>
  /// Gets whether all the settings hold a usable value.
  /// </summary>
  public bool IsValid
  {
    get
    {
      // validate the settings object
      if (_bitOrdering == SerialBitOrdering.None || _dataBits <= 0 ||
          _stopBits <= 0 || _parityDefinition == SerialUARTParityDefinition.Undefined ||
          _idleState == SerialUARTIdleState.None)
      {
        return false;
      }
      return true;
    }
  }
  #endregion

  #region Construction
  /// <summary>
  /// The three option tables are built before the dialog is created, and the dialog receives this
  /// presenter. The working values are loaded from the settings only after that.
  /// </summary>
  public SerialSettingsPresenter(UartDecoderSettings settings,
                                 SerialDecoderSmartView parentSmartView)
  {
    _idleStateTypes = ChannelSettings.Create(typeof(SerialUARTIdleState));
    _parityDefinitions = ChannelSettings.Create(typeof(SerialUARTParityDefinition));
    _bitOrderingTypes = ChannelSettings.Create(typeof(SerialBitOrdering));

    _parentSmartView = parentSmartView;
    _settings = settings;
    _parameterWizard = new UartSettingsDialog(this);

    // do an initial load of the settings into the class
    _idleState = _settings.IdleState;
    _dataBits = _settings.DataBits;
    _stopBits = _settings.StopBits;
    _parityDefinition = _settings.Parity;
    _bitOrdering = _settings.BitOrder;
    LoadRateAndThreshold();
  }
  #endregion

  #region Methods

  /// <summary>
  /// Loads the values from the settings.
  /// </summary>
  public void LoadFromSettings()
  {
    _idleState = _settings.IdleState;
    _dataBits = _settings.DataBits;
    _stopBits = _settings.StopBits;
    _parityDefinition = _settings.Parity;
    _bitOrdering = _settings.BitOrder;
    LoadRateAndThreshold();
  }

  /// <summary>
  /// Writes the values back into the settings.
  /// </summary>
  public void SaveToSettings()
  {
    _settings.IdleState = _idleState;
    _settings.DataBits = _dataBits;
    _settings.StopBits = _stopBits;
    _settings.Parity = _parityDefinition;
    _settings.BitOrder = _bitOrdering;
    _settings.BitRate = _baudRate;
    _settings.Threshold = _threshold;
  }

  /// <summary>
  /// Takes a snapshot of the working values so RestoreState can undo edits. The settings
  /// object itself is not copied or changed.
  /// </summary>
  public void BackupValues()
  {
    _tempIdleState = _idleState;
    _tempDataBits = _dataBits;
    _tempStopBits = _stopBits;
    _tempParityDefinitions = _parityDefinition;
    _tempBitOrdering = _bitOrdering;
    _tempBaudRate = _baudRate;
  }

  /// <summary>
  /// Puts back the values from the last BackupValues. Without a prior backup, the bit counts come
  /// back as 0, which IsValid rejects.
  /// </summary>
  public void RestoreState()
  {
    _idleState = _tempIdleState;
    _dataBits = _tempDataBits;
    _stopBits = _tempStopBits;
    _parityDefinition = _tempParityDefinitions;
    _bitOrdering = _tempBitOrdering;
    _baudRate = _tempBaudRate;
  }

  /// <summary>
  /// Resets the values to the defaults given by the settings
  /// </summary>
  public void Reload()
  {
    // Loads the defaults from the settings, not the stored values. The settings are not written
    // until SaveToSettings.
    LoadDefaults();
  }

  /// <summary>
  /// Reads the stored settings values, the same as LoadFromSettings. Any unsaved edits are lost.
  /// </summary>
  public void ReloadCurrentValues()
  {
    _idleState = _settings.IdleState;
    _dataBits = _settings.DataBits;
    _stopBits = _settings.StopBits;
    _parityDefinition = _settings.Parity;
    _bitOrdering = _settings.BitOrder;
    LoadRateAndThreshold();
  }

  /// <summary>
  /// Updates the idle state setting
  /// </summary>
  /// <param name="value"></param>
  public void SetIdleState(object value)
  {
    // A null selection is treated as an empty string, which GetIdleState maps to None.
    string selectedIdleState = string.Empty;
    if (value != null)
    {
      selectedIdleState = value.ToString();
    }
    SerialUARTIdleState newIdleState = GetIdleState(selectedIdleState);
    _idleState = newIdleState;
  }

  /// <summary>
  /// Updates the data bits setting
  /// </summary>
  /// <param name="value"></param>
  public void SetDataBitCount(object value)
  {
    string setting = string.Empty;
    if (value != null)
    {
      setting = value.ToString();
    }

    int newValue = ConvertStringToInteger(setting);
    // Int32.MaxValue is the conversion failure sentinel, so a typed "2147483647" is also stored as
    // -1. A negative number such as "-3" passes here, and IsValid rejects it later.
    if (newValue != Int32.MaxValue)
    {
      _dataBits = newValue;
      return;
    }

    // If we get here then the input value wasn't deemed valid, so mark it as invalid
    _dataBits = -1;
  }

  /// <summary>
  /// Updates the stop bits setting
  /// </summary>
  /// <param name="value"></param>
  public void SetStopBitCount(object value)
  {
    string setting = string.Empty;
    if (value != null)
    {
      setting = value.ToString();
    }

    // Same rule as the data bits. An empty, non-numeric or overflowing entry stores -1.
    int newValue = ConvertStringToInteger(setting);
    if (newValue != Int32.MaxValue)
    {
      _stopBits = newValue;
      return;
    }

    // If we get here then the input value wasn't deemed valid, so mark it as invalid
    _stopBits = -1;
  }

  /// <summary>
  /// Updates the parity type setting
  /// </summary>
  /// <param name="value"></param>
  public void SetParity(object value)
  {
    string selectedParity = string.Empty;
    if (value != null)
    {
      selectedParity = value.ToString();
    }
    SerialUARTParityDefinition newParityDef = GetParityCode(selectedParity);
    _parityDefinition = newParityDef;
  }

  /// <summary>
  /// Updates the bit order setting
  /// </summary>
  /// <param name="value"></param>
  public void SetBitOrdering(object value)
  {
    string selectedBitOrdering = string.Empty;
    if (value != null)
    {
      selectedBitOrdering = value.ToString();
    }
    SerialBitOrdering newBitOrdering = GetBitOrdering(selectedBitOrdering);
    _bitOrdering = newBitOrdering;
  }

  /// <summary>
  /// Releases the dialog and the settings reference
  /// </summary>
  public void Release()
  {
    // The dialog is nulled after disposal, so a second Release does nothing to it. After this
    // call, _settings is null, and the load, save and reload methods must not be called.
    if (_parameterWizard != null)
    {
      _parameterWizard.Dispose();
      _parameterWizard = null;
    }
    _settings = null;
  }

  /// <summary>
  /// Loads the default values given by the settings
  /// </summary>
  private void LoadDefaults()
  {
    _idleState = _settings.GetDefaultIdleState();
    _dataBits = _settings.GetDefaultDataBits();
    _stopBits = _settings.GetDefaultStopBits();
    _parityDefinition = _settings.GetDefaultParity();
    _bitOrdering = _settings.GetDefaultBitOrder();
  }

  /// <summary>
  /// Translates a string into an allowable idle state type for UART
  /// </summary>
  /// <param name="idleString"></param>
  /// <returns></returns>
  private SerialUARTIdleState GetIdleState(string idleString)
  {
    // An empty string returns None without consulting the option table.
    if (!string.IsNullOrEmpty(idleString))
    {
      return (SerialUARTIdleState)_idleStateTypes.GetEnumValue(idleString);
    }
    return SerialUARTIdleState.None;
  }

  /// <summary>
  /// Converts a string to an integer, including checking for overflow and format errors.
  /// </summary>
  /// <param name="input">The string to convert</param>
  /// <returns>Returns the integer value of the input string, or Int32.MaxValue if there is a failure.</returns>
  private static int ConvertStringToInteger(string input)
  {
    // Examples: "8" gives 8. "" gives Int32.MaxValue without calling Convert. "abc"
    // (FormatException) and "99999999999" (OverflowException) also give Int32.MaxValue.
    try
    {
      if (!string.IsNullOrEmpty(input))
      {
        return Convert.ToInt32(input);
      }
      return Int32.MaxValue;
    }
    catch (ArgumentException)
    {
      return Int32.MaxValue;
    }
    catch (FormatException)
    {
      return Int32.MaxValue;
    }
    catch (OverflowException)
    {
      return Int32.MaxValue;
    }
  }

  /// <summary>
  /// Translates a string into an allowable parity code type
  /// </summary>
  /// <param name="pCodeString"></param>
  /// <returns></returns>
  private SerialUARTParityDefinition GetParityCode(string pCodeString)
  {
    // An empty string returns Undefined without consulting the option table.
    if (!string.IsNullOrEmpty(pCodeString))
    {
      return (SerialUARTParityDefinition)_parityDefinitions.GetEnumValue(pCodeString);
    }
    return SerialUARTParityDefinition.Undefined;
  }

  /// <summary>
  /// Translates a string into an allowable bit order type
  /// </summary>
  /// <param name="bitOrdString"></param>
  /// <returns></returns>
  private SerialBitOrdering GetBitOrdering(string bitOrdString)
  {
    // An empty string returns None without consulting the option table.
    if (!string.IsNullOrEmpty(bitOrdString))
    {
      return (SerialBitOrdering)_bitOrderingTypes.GetEnumValue(bitOrdString);
    }
    return SerialBitOrdering.None;
  }

  private void UpdateWizardView()
  {
    // The dialog is null after Release, so the refresh is skipped then.
    if (_parameterWizard != null)
    {
      _parameterWizard.RefreshPages();
    }
  }

  #endregion
}
