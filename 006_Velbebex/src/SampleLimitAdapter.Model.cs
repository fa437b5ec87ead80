using System;
using Velbebex.Common.Dal;

internal partial class SampleLimitAdapter
{
    private readonly IDeviceModel deviceSettings;

    public event Action SettingsChanged;

    /// <summary>
    /// The scope window's sample count over the device model, starting from the device's count.
    /// </summary>
    public SampleLimitAdapter(IDeviceModel deviceSettings)
    {
        this.deviceSettings = deviceSettings;
        this.ownerState = new WeakOwnerState();
        this.stateNotifier = StateNotifier.Default;
        this.maxNumSamples = deviceSettings.SamplingConfig.CurrentNumSamples;
        this.sampleCountFactory = new SampleCountFactory(this.maxNumSamples);
    }

    public SampleLimitAdapter CloneFor(IDeviceModel model)
    {
        SampleLimitAdapter copy = new SampleLimitAdapter(model);
        copy.maxNumSamples = maxNumSamples;
        copy.extraSamples = extraSamples;
        copy.persistanceConfig = persistanceConfig;
        copy.ownerState.SetEnabled(ownerState.IsEnabled());
        return copy;
    }

    void DeviceComponent.AttachToDeviceModel()
    {
        isAttached = true;
        stateNotifier.AddChanged(OnDeviceSettingsChanged);
        Configure(CurrentMaxNumSamples, true);
    }

    void DeviceComponent.DetachFromDeviceModel()
    {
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
