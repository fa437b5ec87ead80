using System;
using System.Collections.Generic;
using Velbebex.Common.Dal;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

/// <summary>
/// One trigger type over a device model: holds its sources, hands them to its child adapters and,
/// while attached, writes its settings to the model's trigger configuration.
/// </summary>
internal abstract class TriggerAdapterBase : DeviceComponent
{
    private readonly AdvancedTriggerType triggerType;
    private readonly IDeviceModel deviceModel;
    private int[] sources = new int[0];
    private bool isAttached;
    private bool isBound;
    private EventHandler changed;

    protected TriggerAdapterBase(AdvancedTriggerType triggerType, IDeviceModel deviceModel)
    {
        this.triggerType = triggerType;
        this.deviceModel = deviceModel;
    }

    public AdvancedTriggerType GetAdvancedType()
    {
        return triggerType;
    }

    public bool IsAttached
    {
        get { return isAttached; }
    }

    protected bool IsBound
    {
        get { return isBound; }
    }

    public void AddChangeHandler(EventHandler handler)
    {
        changed += handler;
    }

    public void RemoveChangeHandler(EventHandler handler)
    {
        changed -= handler;
    }

    public int[] GetSources()
    {
        return (int[])sources.Clone();
    }

    /// <summary>
    /// The requested sources pass ValidateSources first; an attached adapter writes them to the
    /// device at once.
    /// </summary>
    public void SetSources(int[] requested)
    {
        int[] valid = ValidateSources(requested);
        bool wasBound = isBound;
        UnbindFromSources();
        ResetSources(valid);
        if (wasBound)
        {
            BindToSources();
        }
        if (isAttached)
        {
            ApplySettings();
        }
        if (changed != null)
        {
            changed(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Takes the sources as they are, without validation or writing to the device.
    /// </summary>
    protected void ResetSources(int[] value)
    {
        sources = (int[])value.Clone();
        SetSourceOnChildAdapters();
    }

    /// <summary>
    /// The sources of the device that offer what this trigger type needs.
    /// </summary>
    protected int[] GetAllowedSources()
    {
        return new List<int>(TriggerController.GetSources(deviceModel, RequiredSourceCapabilities)).ToArray();
    }

    /// <summary>
    /// Keeps the requested sources the device allows; when fewer remain than the type needs, the
    /// first allowed sources not yet taken fill the gap.
    /// </summary>
    protected virtual int[] ValidateSources(int[] requested)
    {
        int[] allowed = GetAllowedSources();
        List<int> result = new List<int>();
        foreach (int source in requested)
        {
            if (Array.IndexOf(allowed, source) >= 0 && !result.Contains(source))
            {
                result.Add(source);
            }
        }
        for (int i = 0; i < allowed.Length && result.Count < RequiredNumSources; i++)
        {
            if (!result.Contains(allowed[i]))
            {
                result.Add(allowed[i]);
            }
        }
        return result.ToArray();
    }

    public void AttachToDeviceModel()
    {
        if (!deviceModel.IsConnected)
        {
            return;
        }
        isAttached = true;
        ResetSources(ValidateSources(sources));
        AttachChildAdaptersToDeviceModel();
        BindToSources();
        ApplySettings();
    }

    public void DetachFromDeviceModel()
    {
        UnbindFromSources();
        DetachChildAdaptersFromDeviceModel();
        isAttached = false;
    }

    /// <summary>
    /// Brings an attached adapter back in line with the device after a change.
    /// </summary>
    public void UpdateState()
    {
        if (isAttached)
        {
            ResetSources(ValidateSources(sources));
            ApplySettings();
        }
    }

    private void BindToSources()
    {
        DoBindToSources();
        isBound = true;
    }

    private void UnbindFromSources()
    {
        if (isBound)
        {
            DoUnbindFromSources();
            isBound = false;
        }
    }

    /// <summary>
    /// Sets the main source as the device's trigger source and enables the logic analyser trigger
    /// only when its source is in use; then the type makes its own claims.
    /// </summary>
    protected virtual void ApplySettings()
    {
        ITriggerConfig config = deviceModel.TriggerConfig;
        deviceModel.SuspendNotify();
        if (HasMainSource && MainSource >= 0)
        {
            config.Source = new TriggerSource(MainSource);
        }
        if (config.NumLogicAnalyserSources > 0)
        {
            config.LATriggerEnabled = new List<int>(SourcesInUse).Contains(config.GetLogicAnalyserSourceIndex());
        }
        DoMakeSourceClaims();
        deviceModel.ResumeNotify();
    }

    /// <summary>
    /// Types without a pulse qualifier release it.
    /// </summary>
    protected virtual void DoMakeSourceClaims()
    {
        if (deviceModel.TriggerConfig.HasPulseQualifier)
        {
            deviceModel.TriggerConfig.PulseEnabled = false;
        }
    }

    public virtual object SaveToMemento(object previousMemento)
    {
        return GetSources();
    }

    public virtual IEnumerable<int> SourcesInUse
    {
        get { return GetSources(); }
    }

    /// <summary>
    /// The channel sources the trigger offers (input, aux, external); none for a digital trigger.
    /// </summary>
    public IEnumerable<int> AnalogSources
    {
        get { return (RequiredSourceCapabilities & SourceCapabilities.Digital) != 0 ? new int[0] : (IEnumerable<int>)deviceModel.TriggerConfig.SourceChannels; }
    }

    public bool HasAnalogSources
    {
        get { return AnalogSources.GetEnumerator().MoveNext(); }
    }

    public IEnumerable<int> LogicAnalysers
    {
        get { return deviceModel.TriggerConfig.LogicAnalyserSourceChannels; }
    }

    public virtual int MainSource
    {
        get { return sources.Length > 0 ? sources[0] : -1; }
    }

    public virtual ThresholdTriggerAdapter[] SourceSyncAdapters
    {
        get { return new ThresholdTriggerAdapter[0]; }
    }

    public virtual bool AllowsHysteresisConfiguration
    {
        get { return true; }
    }

    public virtual StateDirectionAdapter DirectionAdapter
    {
        get { return null; }
    }

    public virtual PulseWidthTriggerAdapter PulseDirectionAdapter
    {
        get { return null; }
    }

    public virtual DropoutTrigger DropoutDirectionAdapter
    {
        get { return null; }
    }

    public virtual LogicTriggerAdapter SimpleLogicAdapter
    {
        get { return null; }
    }

    public virtual DigitalAdapter SimpleDigitalAdapter
    {
        get { return null; }
    }

    public bool HasPulseDirection()
    {
        return PulseDirectionAdapter != null;
    }

    public bool HasThresholdDirection()
    {
        return DirectionAdapter != null;
    }

    public bool UsesLogicAdapter()
    {
        return SimpleLogicAdapter != null;
    }

    /// <summary>
    /// True when the main source's threshold is a window of two levels.
    /// </summary>
    public bool IsDualThreshold()
    {
        return HasMainSource && MainSource >= 0 && deviceModel.TriggerConfig.GetTriggerProperties(MainSource).ThresholdMode == TriggerThresholdMode.Window;
    }

    public abstract bool HasMainSource { get; }

    public abstract int RequiredNumSources { get; }

    public abstract SourceCapabilities RequiredSourceCapabilities { get; }

    protected abstract void SetSourceOnChildAdapters();

    protected abstract void AttachChildAdaptersToDeviceModel();

    protected abstract void DetachChildAdaptersFromDeviceModel();

    protected abstract void DoUnbindFromSources();

    protected abstract void DoBindToSources();
}
