/*
 * Part of a presenter for I2C decoder settings. It caches values from its I2cDecoderSettings, owns
 * a SmartValueEditor panel and a DeviceWatcher, and exposes the cached state through getters and
 * setters. The constructor and both reload methods copy the same settings fields. ReloadSettings
 * resets the watcher and clears the disposed flag, while ReloadSettingsKeepingPresenter reloads
 * the watcher and leaves the flag as it is. ReleaseResources stops the watcher, disposes the panel
 * and drops the settings. After that, methods that read _settings must not be called.
 */
using Velbebex.Common.Dal.Settings;
using Velbebex.GarraRio.Properties;
using Velbebex.GarraRio.SerialDecoding;
using System.Collections.Generic;
using Velbebex.GarraRio;

internal partial class SerialDecodingPresenter
{
    private SmartValueEditor msoPanel;
    private DeviceWatcher watcher;
    private bool _editable;
    private bool _changesAllowed;
    private int _sampleRate;
    private Channel2 selectedChannel;
    private string resultMessage;
    /// <summary>
    /// Each message pairs display text with its AutoDetectionMessageType. As a struct, an unset
    /// pair holds a null string and the enum's default value.
    /// </summary>
    private KeyValuePair<string, AutoDetectionMessageType> _highPower;
    private KeyValuePair<string, AutoDetectionMessageType> _serialDecode;
    private KeyValuePair<string, AutoDetectionMessageType> _thirdMessage;
    private bool decoderChanged;
    private bool isDisposed;

    public I2cDecoderSettings DecoderPresenter()
    {
        return _settings;
    }

    public SmartValueEditor Panel()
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

    /// <summary>
    /// Backed by _changesAllowed, which is loaded from settings.IsModified. SetSerialEnabled and
    /// SetSerialEnabled2 both write this field.
    /// </summary>
    public bool IsSerialEnabled()
    {
        return _changesAllowed;
    }

    public void SetSerialEnabled(bool value)
    {
        _changesAllowed = value;
    }

    internal DeviceWatcher Watcher()
    {
        return watcher;
    }

    public KeyValuePair<string, AutoDetectionMessageType> HighPower()
    {
        return _highPower;
    }

    public KeyValuePair<string, AutoDetectionMessageType> SerialDecode()
    {
        return _serialDecode;
    }

    public KeyValuePair<string, AutoDetectionMessageType> ThirdMessage()
    {
        return _thirdMessage;
    }

    /// <summary>
    /// Reads the settings on every call, unlike SelectedChannel. SelectedChannel returns the copy
    /// taken at load time or set by SetSelectedDecoder.
    /// </summary>
    public Channel2 DefaultChannel()
    {
        return _settings.GetChannel();
    }

    public Channel2 SelectedChannel()
    {
        return selectedChannel;
    }

    public Channel2[] Channels()
    {
        return _settings.ExportedReferences;
    }

    public bool IsDecoderChanged()
    {
        return decoderChanged;
    }

    public void SetDecoderChanged(bool value)
    {
        decoderChanged = value;
    }

    public SerialDecodingPresenter(I2cDecoderSettings settings)
    {
        _settings = settings;
        // The panel is created before the fields are loaded and receives this presenter.
        msoPanel = new SmartValueEditor(this);

        _editable = settings.IsEnabled;
        _changesAllowed = settings.IsModified;
        _sampleRate = settings.BitTimingIndex;
        selectedChannel = settings.GetChannel();
        receivedDefinition = settings.TriggerDefinitionLastAccepted;
        newDefinition = settings.TriggerDefinitionLastFromGui;
        isTriggerDefinedInDiagram = settings.IsTriggerDefinedInDiagram;
        triggerIsValid = settings.TriggerIsValid;
        // The watcher is built after the fields are loaded. Its help dialog goes to the panel, so
        // the panel must already exist.
        watcher = new DeviceWatcher(settings, this);
        msoPanel.SetHelpDialog(watcher.HelpDialog());
        isDisposed = false;
    }

    /// <summary>
    /// Copies the same fields as the constructor and ReloadSettingsKeepingPresenter, so a field
    /// added to one of them must be added to all three. It reads _settings, so it works only before
    /// ReleaseResources.
    /// </summary>
    public void ReloadSettings()
    {
        _editable = _settings.IsEnabled;
        _changesAllowed = _settings.IsModified;
        _sampleRate = _settings.BitTimingIndex;
        selectedChannel = _settings.GetChannel();
        receivedDefinition = _settings.TriggerDefinitionLastAccepted;
        newDefinition = _settings.TriggerDefinitionLastFromGui;
        isTriggerDefinedInDiagram = _settings.IsTriggerDefinedInDiagram;
        triggerIsValid = _settings.TriggerIsValid;
        if (watcher != null)
        {
            watcher.Reset();
        }
        // Marks the presenter live again after a reload.
        isDisposed = false;
    }

    /// <summary>
    /// Unlike ReloadSettings, this reloads the watcher instead of resetting it and leaves
    /// isDisposed unchanged.
    /// </summary>
    public void ReloadSettingsKeepingPresenter()
    {
        _editable = _settings.IsEnabled;
        _changesAllowed = _settings.IsModified;
        _sampleRate = _settings.BitTimingIndex;
        selectedChannel = _settings.GetChannel();
        receivedDefinition = _settings.TriggerDefinitionLastAccepted;
        newDefinition = _settings.TriggerDefinitionLastFromGui;
        isTriggerDefinedInDiagram = _settings.IsTriggerDefinedInDiagram;
        triggerIsValid = _settings.TriggerIsValid;
        if (watcher != null)
        {
            watcher.Reload();
        }
    }

    public void ApplyTitle()
    {
        // The title is set before RefreshView so the refreshed view shows it, and the watcher
        // updates its own title afterwards.
        SetTitle(Resources.DecodingTitle + " " + Resources.SettingsTitle);
        RefreshView();
        if (watcher != null)
        {
            watcher.UpdateTitle();
        }
    }

    public void SetSelectedDecoder(object value)
    {
        // Null clears the selection. A value that is not a Channel2 throws InvalidCastException.
        Channel2 channel = null;
        if (value != null)
        {
            channel = (Channel2) value;
        }
        selectedChannel = channel;
        // A new selection clears the changed flag and redraws the title.
        decoderChanged = false;
        ApplyTitle();
    }

    public void SetAutoDetectEnabled(bool value)
    {
        _editable = value;
    }

    public void SetSerialEnabled2(bool value)
    {
        _changesAllowed = value;
    }

    /// <summary>
    /// Each step runs only if its object is still present and nulls the reference afterwards, so a
    /// second call has nothing left to stop or dispose.
    /// </summary>
    public void ReleaseResources()
    {
        if (watcher != null)
        {
            watcher.Stop();
            watcher = null;
        }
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
        // The parent is notified with a null argument, and only when a callback has been set.
        if (_settings.ParentCallback != null)
        {
            _settings.ParentCallback.Invoke(null);
        }
    }

    /// <summary>
    /// Rebinds the panel and restarts the watcher, skipping whichever one has been released.
    /// </summary>
    private void requestSendDefinition()
    {
        if (msoPanel != null)
        {
            msoPanel.RebindControls();
        }
        if (watcher != null)
        {
            watcher.Restart();
        }
    }

    private void setResultMessage()
    {
        // After release neither the message nor the parent callback is applied.
        if (msoPanel != null)
        {
            // The panel gets the text, then rebinds and applies messages, all before the parent is
            // notified.
            msoPanel.SetValueText(resultMessage);
            msoPanel.RebindControls();
            msoPanel.ApplyMessages();
            invokeTriggerDefinition();
        }
    }
}
