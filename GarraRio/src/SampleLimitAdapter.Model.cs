using System;
using Velbebex.Common.Dal;

internal partial class SampleLimitAdapter
{
    private readonly IDeviceModel deviceSettings;

    public event Action SettingsChanged;

    /// <summary>
    /// The scope's sampling interval, kept while another mode's adapter sets the device's.
    /// </summary>
    private TimeInterval samplingInterval;

    /// <summary>
    /// The scope window's sample count and interval over the device model, starting from the device's.
    /// </summary>
    public SampleLimitAdapter(IDeviceModel deviceSettings)
    {
        this.deviceSettings = deviceSettings;
        this.ownerState = new WeakOwnerState();
        this.stateNotifier = StateNotifier.Default;
        this.maxNumSamples = deviceSettings.SamplingConfig.CurrentNumSamples;
        this.samplingInterval = deviceSettings.SamplingConfig.CurrentSamplingInterval;
        this.sampleCountFactory = new SampleCountFactory(this.maxNumSamples);
    }

    public SampleLimitAdapter CloneFor(IDeviceModel model)
    {
        SampleLimitAdapter copy = new SampleLimitAdapter(model);
        copy.maxNumSamples = maxNumSamples;
        copy.samplingInterval = samplingInterval;
        copy.extraSamples = extraSamples;
        copy.persistanceConfig = persistanceConfig;
        copy.ownerState.SetEnabled(ownerState.IsEnabled());
        return copy;
    }

    /// <summary>
    /// The device samples at the scope's own interval again.
    /// </summary>
    void DeviceComponent.AttachToDeviceModel()
    {
        isAttached = true;
        SamplingConfig sampling = deviceSettings.SamplingConfig as SamplingConfig;
        if (sampling != null)
        {
            sampling.ConfigureSamplingInterval(samplingInterval);
        }
        stateNotifier.AddChanged(OnDeviceSettingsChanged);
        Configure(CurrentMaxNumSamples, true);
    }

    void DeviceComponent.DetachFromDeviceModel()
    {
        samplingInterval = deviceSettings.SamplingConfig.CurrentSamplingInterval;
        stateNotifier.RemoveChanged(OnDeviceSettingsChanged);
        isAttached = false;
    }

    /// <summary>
    /// Persistence windows limit the count, as do the ShouldLimit listeners.
    /// </summary>
    private bool ShouldLimitSamples()
    {
        return ownerState.IsEnabled() || (ShouldLimit != null && ShouldLimit());
    }

    /// <summary>
    /// Forced, or when the device's count is no longer the one this adapter last set.
    /// </summary>
    private bool UpdateSampleCount(SampleCountFactory applied, bool force)
    {
        return force || deviceSettings.SamplingConfig.CurrentNumSamples != applied.GetSampleCount();
    }

    /// <summary>
    /// The device takes the maximum and the extra samples; listeners are told.
    /// </summary>
    private void ApplySampleCount()
    {
        int count = CurrentMaxNumSamples + ExtraSamples;
        deviceSettings.SamplingConfig.ConfigureNumSamples(count);
        sampleCountFactory.SetSampleCount(deviceSettings.SamplingConfig.CurrentNumSamples);
        OnSettingsChanged();
    }

    public SampleCountFactory a(SampleCountFactory factory)
    {
        return factory.CreateHolder();
    }

    internal partial class SampleCountFactory
    {
        private int sampleCount;

        public SampleCountFactory(int sampleCount)
        {
            this.sampleCount = sampleCount;
        }

        public int GetSampleCount()
        {
            return sampleCount;
        }

        public void SetSampleCount(int count)
        {
            sampleCount = count;
        }
    }
}
