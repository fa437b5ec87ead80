using System.Collections.Generic;
using System.Windows.Forms;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// The settings' values held by the SPI presenter, and what its settings and panel ask of it.
/// </summary>
internal partial class SerialSpiPresenter
{
    private SpiDecoderSettings m_settings;
    private Channel2 m_Mossource;
    private Channel2 m_Missource;
    private Channel2 m_Sselsource;
    private SerialSPISamplingEdge m_idleLevel;
    private float m_threshold;

    /// <summary>Whether the word settings are usable and an enabled chip select has a channel.</summary>
    public bool c()
    {
        return m_model != null && m_model.IsValid && (!m_enabledFlag || m_selectChannel != null);
    }

    /// <summary>Accepts the edited values into the settings; false when they are not usable.</summary>
    public bool g()
    {
        if (!c())
            return false;
        m_settings.SPIClockChannel = m_clockChannel;
        m_settings.IsSecondaryEnabled = m_enabledFlag;
        m_settings.SecondaryChannel = m_selectChannel;
        m_model.SaveToSettings();
        return true;
    }

    public void mho()
    {
        RefreshView();
    }

    /// <summary>Closes the advanced dialog when visible is false.</summary>
    public void a(bool visible)
    {
        if (!visible && m_model != null && m_model.Dialog != null)
            m_model.Dialog.Hide();
    }

    private void ShowStatusMessage(string message)
    {
        m_statusMessage = message;
        ShowStatus();
    }

    private void ClearAutoDetection()
    {
        m_autoDetectFoundExact = new KeyValuePair<string, AutoDetectionMessageType>();
        m_autoDetectFoundClockCandidate = new KeyValuePair<string, AutoDetectionMessageType>();
        m_autoDetectFoundMOSIData = new KeyValuePair<string, AutoDetectionMessageType>();
        m_autoDetectFoundMISOData = new KeyValuePair<string, AutoDetectionMessageType>();
        m_autoDetectFoundSelectCandidate = new KeyValuePair<string, AutoDetectionMessageType>();
    }

    private void UpdateSelectChannel()
    {
        RefreshView();
    }

    /// <summary>The window's channel of the given name, null when there is none.</summary>
    private Channel2 FindChannel(string name)
    {
        List<Channel2> channels = m_settings.Store.mbv();
        if (channels != null)
            foreach (Channel2 channel in channels)
                if (channel.Name == name)
                    return channel;
        return null;
    }

    public void SetClockSourceText(string text)
    {
        Channel2 channel = FindChannel(text);
        if (channel != null)
            SetSelectedItem(channel);
    }

    /// <summary>The channel box shows the clock channel (UpdateChannelText), so a name typed there picks the clock.</summary>
    public void SetChannelText(string text)
    {
        SetClockSourceText(text);
    }

    public void SetSelectSourceText(string text)
    {
        Channel2 channel = FindChannel(text);
        if (channel != null)
            SetDataSource(channel);
    }
}
