using System.Collections.Generic;
using System.Globalization;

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

    /// <summary>The bit rate (bit/s).</summary>
    public float GetValue()
    {
        return _settings.BitRate;
    }

    /// <summary>Takes a typed bit rate when it is a positive number.</summary>
    public void SetValue(string text)
    {
        float rate;
        if (float.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out rate) && rate > 0)
            _settings.BitRate = rate;
    }

    public List<float> GetBitRates()
    {
        return new List<float>(CanDecoder.StandardBitRates);
    }

    public void SetSelection(object item)
    {
        if (item is float)
            _settings.BitRate = (float)item;
    }

    public bool IsAutoDetectEnabled()
    {
        return _editable;
    }

    /// <summary>Whether the settings can be used: a positive bit rate.</summary>
    public bool c()
    {
        return _settings != null && _settings.BitRate > 0;
    }

    /// <summary>Whether the edited values can be accepted.</summary>
    public bool d()
    {
        return c();
    }

    public void mgm()
    {
        ReloadSettingsKeepingMessages();
        RefreshView();
    }
}
