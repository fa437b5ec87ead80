using System.Collections.Generic;
using Velbebex.GarraRio.Properties;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// SPI decoder settings presenter
/// </summary>
internal partial class SerialSpiPresenter
{
    #region Variables

    private SerialSpiPanel m_panel;
    private SerialSpiSettingsModel m_model;
    private bool m_autoDetect;
    private bool m_secondary;
    private int m_bitTimingIndex;
    private Channel2 m_clockChannel;
    private bool m_enabledFlag;
    private Channel2 m_selectChannel;
    private string m_statusMessage;
    private KeyValuePair<string, AutoDetectionMessageType> m_autoDetectFoundExact;
    private KeyValuePair<string, AutoDetectionMessageType> m_autoDetectFoundClockCandidate;
    private KeyValuePair<string, AutoDetectionMessageType> m_autoDetectFoundMOSIData;
    private KeyValuePair<string, AutoDetectionMessageType> m_autoDetectFoundMISOData;
    private KeyValuePair<string, AutoDetectionMessageType> m_autoDetectFoundSelectCandidate;
    private bool m_clockPending;
    private bool m_selectPending;
    private bool m_released;

    #endregion

    #region Constructors & Destructor

    /// <summary>
    /// Initializes a new instance of the SerialSpiPresenter class.
    /// </summary>
    /// <param name="settings">settings</param>
    public SerialSpiPresenter(SpiDecoderSettings settings)
    {
        m_settings = settings;
        m_panel = new SerialSpiPanel(this);
        m_autoDetect = m_settings.IsEnabled;
        m_secondary = m_settings.IsModified;
        m_bitTimingIndex = m_settings.BitTimingIndex;
        m_clockChannel = m_settings.SPIClockChannel;
        m_Mossource = m_settings.GetChannel();
        m_Missource = m_settings.GetChannel();
        m_Sselsource = m_settings.SecondaryChannel;
        m_idleLevel = m_settings.EdgeClock;
        m_enabledFlag = m_settings.IsSecondaryEnabled;
        m_selectChannel = m_settings.SecondaryChannel;
        m_threshold = m_settings.Threshold;
        // Both pending flags start set, so the clock and select choices are treated as not yet
        // made.
        m_clockPending = true;
        m_selectPending = true;
        // The settings model is created after the panel, because the panel needs the model's
        // dialog on the next line.
        m_model = new SerialSpiSettingsModel(m_settings, this);
        m_panel.SetDialog(m_model.Dialog);
        m_released = false;
    }

    #endregion

    #region Variables & Properties

    /// <summary>
    /// Gets the settings
    /// </summary>
    /// <value>The settings</value>
    public SpiDecoderSettings Settings
    {
        get { return m_settings; }
    }

    /// <summary>
    /// Gets the panel
    /// </summary>
    public SerialSpiPanel Panel
    {
        get { return m_panel; }
    }

    /// <summary>
    /// Gets the name to use in UI elements.
    /// </summary>
    public string DeviceName
    {
        get { return m_settings.Protocol; }
    }

    /// <summary>
    /// Gets a value indicating whether auto detection is set
    /// </summary>
    /// <value>bool value</value>
    public bool AutoDetect
    {
        get { return m_autoDetect; }
    }

    /// <summary>
    /// Gets or sets the secondary flag
    /// </summary>
    /// <value>bool value</value>
    public bool Secondary
    {
        get { return m_secondary; }
        set { m_secondary = value; }
    }

    /// <summary>
    /// Gets the settings model
    /// </summary>
    internal SerialSpiSettingsModel SettingsModel
    {
        get { return m_model; }
    }

    /// <summary>
    /// Gets the event type
    /// </summary>
    /// <value>The event type</value>
    public KeyValuePair<string, AutoDetectionMessageType> AutoDetectFoundExact
    {
        get { return m_autoDetectFoundExact; }
    }

    /// <summary>
    /// Gets the event type
    /// </summary>
    /// <value>The event type</value>
    public KeyValuePair<string, AutoDetectionMessageType> AutoDetectFoundClockCandidate
    {
        get { return m_autoDetectFoundClockCandidate; }
    }

    /// <summary>
    /// Gets the event type
    /// </summary>
    /// <value>The event type</value>
    public KeyValuePair<string, AutoDetectionMessageType> AutoDetectFoundMOSIData
    {
        get { return m_autoDetectFoundMOSIData; }
    }

    /// <summary>
    /// Gets the event type
    /// </summary>
    /// <value>The event type</value>
    public KeyValuePair<string, AutoDetectionMessageType> AutoDetectFoundMISOData
    {
        get { return m_autoDetectFoundMISOData; }
    }

    /// <summary>
    /// Gets the event type
    /// </summary>
    /// <value>The event type</value>
    public KeyValuePair<string, AutoDetectionMessageType> AutoDetectFoundSelectCandidate
    {
        get { return m_autoDetectFoundSelectCandidate; }
    }

    /// <summary>
    /// Gets the channel of the settings
    /// </summary>
    public Channel2 Channel
    {
        get { return m_settings.GetChannel(); }
    }

    /// <summary>
    /// Gets the chosen clock channel
    /// </summary>
    public Channel2 ClockChannel
    {
        get { return m_clockChannel; }
    }

    /// <summary>
    /// Gets a value indicating whether the enabled flag is set
    /// </summary>
    /// <value>bool value</value>
    public bool EnabledFlag
    {
        get { return m_enabledFlag; }
    }

    /// <summary>
    /// Gets the chosen select channel
    /// </summary>
    public Channel2 SelectChannel
    {
        get { return m_selectChannel; }
    }

    /// <summary>
    /// Gets the source numeric values
    /// </summary>
    /// <value>The source numeric values</value>
    public Channel2[] SourceNumericValues
    {
        get { return m_settings.ExportedReferences; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the clock choice is pending
    /// </summary>
    /// <value>bool value</value>
    public bool ClockPending
    {
        get { return m_clockPending; }
        set { m_clockPending = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the select choice is pending
    /// </summary>
    /// <value>bool value</value>
    public bool SelectPending
    {
        get { return m_selectPending; }
        set { m_selectPending = value; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Reloads the values from the settings.
    /// </summary>
    public void ReloadFromSettings()
    {
        m_autoDetect = m_settings.IsEnabled;
        m_secondary = m_settings.IsModified;
        m_bitTimingIndex = m_settings.BitTimingIndex;
        m_clockChannel = m_settings.SPIClockChannel;
        m_Mossource = m_settings.GetChannel();
        m_Missource = m_settings.GetChannel();
        m_Sselsource = m_settings.SecondaryChannel;
        m_idleLevel = m_settings.EdgeClock;
        m_enabledFlag = m_settings.IsSecondaryEnabled;
        m_selectChannel = m_settings.SecondaryChannel;
        m_threshold = m_settings.Threshold;
        if (m_model != null)
        {
            m_model.ReloadFromSettings();
        }
        // Reloading clears the released flag. RefreshFromSettings leaves that flag untouched.
        m_released = false;
    }

    /// <summary>
    /// Refreshes the values from the settings.
    /// </summary>
    public void RefreshFromSettings()
    {
        m_autoDetect = m_settings.IsEnabled;
        m_secondary = m_settings.IsModified;
        m_bitTimingIndex = m_settings.BitTimingIndex;
        m_clockChannel = m_settings.SPIClockChannel;
        m_Mossource = m_settings.GetChannel();
        m_Missource = m_settings.GetChannel();
        m_Sselsource = m_settings.SecondaryChannel;
        m_idleLevel = m_settings.EdgeClock;
        m_enabledFlag = m_settings.IsSecondaryEnabled;
        m_selectChannel = m_settings.SecondaryChannel;
        m_threshold = m_settings.Threshold;
        if (m_model != null)
        {
            m_model.RefreshFromSettings();
        }
    }

    /// <summary>
    /// Applies the settings.
    /// </summary>
    public void ApplySettings()
    {
        // This shows the status and clears auto detection before the edge, word and bit order
        // choices are saved to the settings.
        this.ShowStatusMessage(Resources.ox + " " + Resources.oF);
        this.ClearAutoDetection();
        if (m_model != null)
        {
            m_model.SaveToSettings();
        }
    }

    /// <summary>
    /// Sets the chosen clock channel.
    /// </summary>
    /// <param name="item">The selected item.</param>
    public void SetSelectedItem(object item)
    {
        Channel2 channel = null;
        if (item != null)
        {
            channel = (Channel2)item;
        }
        m_clockChannel = channel;
        // Choosing a clock settles the clock choice but reopens the select choice, then reapplies
        // the settings.
        m_clockPending = false;
        m_selectPending = true;
        ApplySettings();
    }

    /// <summary>
    /// Sets the enabled flag.
    /// </summary>
    /// <param name="enabled">The flag.</param>
    public void SetEnabledFlag(bool enabled)
    {
        m_enabledFlag = enabled;
        // The select choice is pending only while the enabled flag is set.
        if (m_enabledFlag)
        {
            m_selectPending = true;
        }
        else
        {
            m_selectPending = false;
        }
        this.UpdateSelectChannel();
    }

    /// <summary>
    /// Sets the chosen select channel.
    /// </summary>
    /// <param name="item">The selected item.</param>
    public void SetDataSource(object item)
    {
        Channel2 channel = null;
        if (item != null)
        {
            channel = (Channel2)item;
        }
        // A selection of the same channel, or one on the same data source, is ignored, which keeps
        // the pending state and the view unchanged.
        if (ReferenceEquals(m_selectChannel, channel))
        {
            return;
        }
        if (m_selectChannel != null && channel != null && ReferenceEquals(m_selectChannel.DataSource, channel.DataSource))
        {
            return;
        }
        m_selectChannel = channel;
        m_selectPending = false;
        this.UpdateSelectChannel();
    }

    /// <summary>
    /// Sets the auto detection flag.
    /// </summary>
    /// <param name="value">The flag.</param>
    public void SetAutoDetectFlag(bool value)
    {
        m_autoDetect = value;
    }

    /// <summary>
    /// Sets the secondary flag.
    /// </summary>
    /// <param name="value">The flag.</param>
    public void SetSecondaryFlag(bool value)
    {
        m_secondary = value;
    }

    /// <summary>
    /// Releases the model, the panel and the settings.
    /// </summary>
    public void Release()
    {
        // The model is released before the panel is disposed, and the settings are cleared last.
        // After this, members that read m_settings will fail.
        if (m_model != null)
        {
            m_model.ReleaseResources();
            m_model = null;
        }
        if (m_panel != null)
        {
            m_panel.Dispose();
            m_panel = null;
        }
        m_settings = null;
        m_released = true;
    }

    private void NotifySourcesChanged()
    {
        // The change notification is invoked with a null argument and only when a handler is
        // attached.
        if (m_settings.ParentCallback != null)
        {
            m_settings.ParentCallback.Invoke(null);
        }
    }

    private void RefreshView()
    {
        if (m_panel != null)
        {
            m_panel.RefreshControls();
        }
        if (m_model != null)
        {
            m_model.UpdateDialog();
        }
    }

    private void ShowStatus()
    {
        // Status and controls refresh only while a panel exists. After Release nothing is shown
        // and no notification is sent.
        if (m_panel != null)
        {
            m_panel.SetDisplayText(m_statusMessage);
            m_panel.RefreshControls();
            m_panel.UpdateControls();
            NotifySourcesChanged();
        }
    }

    #endregion
}
