using System.Collections.Generic;

/// <summary>
/// The I2C settings held by the presenter, and what the settings and the editor ask of it.
/// </summary>
internal partial class SerialDecodingPresenter
{
    private I2cDecoderSettings _settings;
    private float receivedDefinition;
    private float newDefinition;
    private bool isTriggerDefinedInDiagram;
    private bool triggerIsValid;
    private string title;
    private Channel2 dataChannel;

    public string GetTitle()
    {
        return title ?? _settings.ChannelTitle;
    }

    private void SetTitle(string value)
    {
        title = value;
    }

    private void RefreshView()
    {
        if (msoPanel != null)
            msoPanel.RebindControls();
    }

    /// <summary>The clock line (SCL): the chosen channel.</summary>
    public Channel2 FirstSource()
    {
        return selectedChannel;
    }

    /// <summary>The data line (SDA).</summary>
    public Channel2 SecondSource()
    {
        return dataChannel ?? _settings.SDAChannel;
    }

    public string GetFirstValue()
    {
        return FirstSource() == null ? string.Empty : FirstSource().Name;
    }

    public string GetSecondValue()
    {
        return SecondSource() == null ? string.Empty : SecondSource().Name;
    }

    public void SetFirstValue(string name)
    {
        Channel2 channel = FindChannel(name);
        if (channel != null)
            selectedChannel = channel;
    }

    public void SetSecondValue(string name)
    {
        Channel2 channel = FindChannel(name);
        if (channel != null)
            dataChannel = channel;
    }

    /// <summary>The window's channel of the given name, null when there is none.</summary>
    private Channel2 FindChannel(string name)
    {
        List<Channel2> channels = _settings.Store.mbv();
        if (channels != null)
            foreach (Channel2 channel in channels)
                if (channel.Name == name)
                    return channel;
        return null;
    }

    public bool IsAutoDetectEnabled()
    {
        return _editable;
    }

    /// <summary>Whether the settings can be used: a data line other than the clock.</summary>
    public bool c()
    {
        return _settings != null && SecondSource() != null && !ReferenceEquals(SecondSource(), FirstSource());
    }

    /// <summary>Accepts the chosen data line into the settings; false when the settings cannot be used.</summary>
    public bool e()
    {
        if (!c())
            return false;
        _settings.SDAChannel = SecondSource();
        return true;
    }

    public void mgr()
    {
        ReloadSettingsKeepingPresenter();
        RefreshView();
    }
}
