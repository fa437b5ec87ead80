/*
 * Part of a view model for simple serial decoder settings, shaped like SerialDecodingPresenter but
 * with no watcher and no channel selection. It caches fields from SimpleSerialDecoderSettings,
 * owns a SmartTextEditor panel, and calls LoadValues after every load. ReleaseResources disposes
 * the panel and drops the settings.
 */
using Velbebex.Common.Dal.Settings;
using Velbebex.GarraRio.Properties;
using Velbebex.GarraRio.SerialDecoding;
using System.Collections.Generic;
using Velbebex.GarraRio;

internal partial class SerialDecodingSettingsViewModel
{
    private SmartTextEditor msoPanel;
    private bool _editable;
    private bool _changesAllowed;
    private int _sampleRate;
    private string resultMessage;
    private KeyValuePair<string, AutoDetectionMessageType> _highPower;
    private KeyValuePair<string, AutoDetectionMessageType> _serialDecode;
    private bool isDisposed;

    public SimpleSerialDecoderSettings AutoDetector()
    {
        return _settings;
    }

    public SmartTextEditor Panel()
    {
        return msoPanel;
    }

    public string DeviceId()
    {
        return _settings.Protocol;
    }

    public bool Editable()
    {
        return _editable;
    }

    public bool IsSerialEnabled()
    {
        return _changesAllowed;
    }

    public void SetSerialEnabled(bool value)
    {
        _changesAllowed = value;
    }

    public KeyValuePair<string, AutoDetectionMessageType> HighPower()
    {
        return _highPower;
    }

    public KeyValuePair<string, AutoDetectionMessageType> SerialDecode()
    {
        return _serialDecode;
    }

    public SerialDecodingSettingsViewModel(SimpleSerialDecoderSettings settings)
    {
        _settings = settings;
        // The panel is built before any field is loaded and receives this view model.
        msoPanel = new SmartTextEditor(this);

        _editable = settings.IsEnabled;
        _changesAllowed = settings.IsModified;
        _sampleRate = settings.BitTimingIndex;
        receivedDefinition = settings.TriggerDefinitionLastAccepted;
        newDefinition = settings.TriggerDefinitionLastFromGui;
        isTriggerDefinedInDiagram = settings.IsTriggerDefinedInDiagram;
        triggerIsValid = settings.TriggerIsValid;
        // LoadValues runs only after the cached fields are set, here and in both reload methods.
        LoadValues();
        isDisposed = false;
    }

    /// <summary>
    /// Copies the same fields as the constructor and ReloadSettingsKeepingMessages, and reads
    /// _settings, so it works only before ReleaseResources.
    /// </summary>
    public void ReloadSettings()
    {
        _editable = _settings.IsEnabled;
        _changesAllowed = _settings.IsModified;
        _sampleRate = _settings.BitTimingIndex;
        receivedDefinition = _settings.TriggerDefinitionLastAccepted;
        newDefinition = _settings.TriggerDefinitionLastFromGui;
        isTriggerDefinedInDiagram = _settings.IsTriggerDefinedInDiagram;
        triggerIsValid = _settings.TriggerIsValid;
        LoadValues();
        isDisposed = false;
    }

    /// <summary>
    /// Same as ReloadSettings, except that isDisposed is left unchanged.
    /// </summary>
    public void ReloadSettingsKeepingMessages()
    {
        _editable = _settings.IsEnabled;
        _changesAllowed = _settings.IsModified;
        _sampleRate = _settings.BitTimingIndex;
        receivedDefinition = _settings.TriggerDefinitionLastAccepted;
        newDefinition = _settings.TriggerDefinitionLastFromGui;
        isTriggerDefinedInDiagram = _settings.IsTriggerDefinedInDiagram;
        triggerIsValid = _settings.TriggerIsValid;
        LoadValues();
    }

    public void ApplyTitle()
    {
        // The title is set before RefreshView so the refresh shows it.
        SetTitle(Resources.DecodingTitle + " " + Resources.SettingsTitle);
        RefreshView();
    }

    public void SetAutoDetectEnabled(bool value)
    {
        _editable = value;
    }

    /// <summary>
    /// Writes the same field as SetSerialEnabled.
    /// </summary>
    public void SetSerialEnabledFlag(bool value)
    {
        _changesAllowed = value;
    }

    /// <summary>
    /// Afterwards AutoDetector returns null. DeviceId, the reload methods and
    /// invokeTriggerDefinition must not be called, because they read _settings.
    /// </summary>
    public void ReleaseResources()
    {
        if (msoPanel != null)
        {
            msoPanel.Dispose();
            msoPanel = null;
        }
        _settings = null;
        isDisposed = true;
    }

    private void invokeTriggerDefinition()
    {
        // The parent is notified with a null argument, and only when a callback is set.
        if (_settings.ParentCallback != null)
        {
            _settings.ParentCallback.Invoke(null);
        }
    }

    /// <summary>
    /// Only rebinds the panel; there is no watcher to restart here.
    /// </summary>
    private void requestSendDefinition()
    {
        if (msoPanel != null)
        {
            msoPanel.RebindControls();
        }
    }

    private void setResultMessage()
    {
        // Once the panel is released, neither the message nor the parent callback is applied.
        if (msoPanel != null)
        {
            msoPanel.SetValueText(resultMessage);
            msoPanel.RebindControls();
            msoPanel.ApplyMessages();
            invokeTriggerDefinition();
        }
    }
}
