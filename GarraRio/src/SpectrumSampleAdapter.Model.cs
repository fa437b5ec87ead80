/*
 * Keeps a device model's sample count in step with a spectrum's settings. The adapter holds a
 * sample target and, while attached, listens to the settings' Changed event so each change runs
 * ForceUpdate. Attach and detach add and remove that handler, and SetSpectrumSettings moves it
 * from the old settings to the new ones. UpdateSampleCount writes the target's count and a
 * matching sampling interval into the device's sampling config.
 */
using System;
using Velbebex.Common.Dal;

internal partial class SpectrumSampleAdapter
{
    private readonly IDeviceModel deviceSettings;

    public event Action SettingsChanged;

    public SpectrumSampleAdapter(IDeviceModel deviceSettings)
    {
        this.deviceSettings = deviceSettings;
        this.sampleTarget = new WeakSampleTarget();
    }

    public SpectrumSampleAdapter CloneFor(IDeviceModel model)
    {
        SpectrumSampleAdapter copy = new SpectrumSampleAdapter(model);
        copy.spectrumSettings = spectrumSettings;
        copy.sampleTarget.SetCount(sampleTarget.GetCount());
        return copy;
    }

    /// <summary>
    /// A spectrum of N bins takes 2N samples.
    /// </summary>
    public int CurrentMaxNumSamples
    {
        get
        {
            // Example: 1024 bins give 2048 samples; with no settings set the maximum is 0.
            return spectrumSettings == null ? 0 : 2 * spectrumSettings.GetNumBins();
        }
    }

    /// <summary>
    /// While attached, the device follows the settings' bin count.
    /// </summary>
    public void SetSpectrumSettings(SpectrumSettings settings)
    {
        // The handler was only added while attached, so only then is it removed from the old
        // settings.
        if (isAttached && spectrumSettings != null)
        {
            spectrumSettings.Changed -= ForceUpdate;
        }
        spectrumSettings = settings;
        if (isAttached)
        {
            spectrumSettings.Changed += ForceUpdate;
            ForceUpdate();
        }
    }

    void DeviceComponent.AttachToDeviceModel()
    {
        isAttached = true;
        if (spectrumSettings != null)
        {
            spectrumSettings.Changed += ForceUpdate;
            ForceUpdate();
        }
    }

    void DeviceComponent.DetachFromDeviceModel()
    {
        if (spectrumSettings != null)
        {
            spectrumSettings.Changed -= ForceUpdate;
        }
        isAttached = false;
    }

    /// <summary>
    /// Sets the device's sample count to the target's when forced or when they differ, and its
    /// sampling interval to the band's (twice its top frequency).
    /// </summary>
    private bool UpdateSampleCount(bool force)
    {
        // A target count of zero or less leaves the device alone and reports false.
        if (sampleTarget.GetCount() > 0 && (force || deviceSettings.SamplingConfig.CurrentNumSamples != sampleTarget.GetCount()))
        {
            deviceSettings.SamplingConfig.ConfigureNumSamples(sampleTarget.GetCount());
            SamplingConfig sampling = deviceSettings.SamplingConfig as SamplingConfig;
            if (sampling != null)
            {
                // 5e8 ns over the top frequency is half its period: a 1 MHz top gives 500 ns, a 2
                // MHz sample rate.
                sampling.ConfigureSamplingInterval(TimeInterval.FromNanoseconds((ulong)Math.Round(5e8 / spectrumSettings.GetMaxFrequency())));
            }
            return true;
        }
        return false;
    }

    private void NotifyConfigured()
    {
        OnSettingsChanged();
    }
}
