using System.Collections.Generic;

/// <summary>
/// The CAN settings held by the view model, and what the settings and the editor ask of it.
/// </summary>
internal partial class SerialDecodingSettingsViewModel
{
    private SimpleSerialDecoderSettings _settings;
    private float receivedDefinition;
    private float newDefinition;
    private bool isTriggerDefinedInDiagram;
    private bool triggerIsValid;
    private string title;
    private float rate;
    private float threshold;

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

    /// <summary>The bit rate (bit/s) as edited; OK takes it and the threshold into the settings.</summary>
    public float GetValue()
    {
        return rate;
    }

    /// <summary>Takes a typed bit rate when it is a positive number.</summary>
    public void SetValue(string text)
    {
        float value;
        if (DecoderSetting.TryParse(text, out value) && value > 0)
            rate = value;
    }

    /// <summary>The threshold (volts) as edited.</summary>
    public float GetThreshold()
    {
        return threshold;
    }

    public void SetThreshold(string text)
    {
        float value;
        if (DecoderSetting.TryParse(text, out value))
            threshold = value;
    }

    private void LoadValues()
    {
        rate = _settings.BitRate;
        threshold = _settings.Threshold;
    }

    public List<float> GetBitRates()
    {
        return new List<float>(CanDecoder.StandardBitRates);
    }

    public void SetSelection(object item)
    {
        if (item is float)
            rate = (float)item;
    }

    public bool IsAutoDetectEnabled()
    {
        return _editable;
    }

    /// <summary>Whether the settings can be used: a positive bit rate.</summary>
    public bool c()
    {
        return _settings != null && rate > 0;
    }

    /// <summary>Takes the edited values into the settings; false when they are not usable.</summary>
    public bool d()
    {
        if (!c())
            return false;
        _settings.BitRate = rate;
        _settings.Threshold = threshold;
        return true;
    }

    public void mgm()
    {
        ReloadSettingsKeepingMessages();
        RefreshView();
    }
}
