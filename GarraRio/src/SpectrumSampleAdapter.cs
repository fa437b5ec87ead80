/*
 * Adapts sample settings for spectrum mode, where sample-count choices are refused or ignored.
 * Update is the working path: it syncs the sample target to CurrentMaxNumSamples, updates the
 * sample count and then notifies listeners. Reconfigure enters Update unforced and ForceUpdate
 * enters it forced. The updating flag blocks re-entry while Update runs, and the other members
 * throw NotSupportedException, return fixed values or do nothing.
 */
using System;

internal partial class SpectrumSampleAdapter : ISampleSettings, IConfigurationSource, DeviceComponent
{
    /// <summary>
    /// This adapter does not expose sample-count configuration: the members below either throw,
    /// return fixed values or do nothing.
    /// </summary>
    private readonly WeakSampleTarget sampleTarget;
    private bool isAttached;
    /// <summary>
    /// Set only for the span of Update, so a nested Update reached during notification returns at
    /// once.
    /// </summary>
    private bool updating;
    private SpectrumSettings spectrumSettings;

    private void OnSettingsChanged()
    {
        if (SettingsChanged != null)
        {
            SettingsChanged();
        }
    }

    bool DeviceComponent.IsAttached
    {
        get
        {
            return isAttached;
        }
    }

    public int ExtraSamples
    {
        get
        {
            return 0;
        }
    }

    public bool ShowNumSamplesChoice
    {
        get
        {
            return false;
        }
    }

    public void ConfigureMaxNumSamples(int result)
    {
        throw new NotSupportedException("Should not be able to configure num samples in spectrum mode");
    }

    public void Activate()
    {
        throw new NotSupportedException("Should not be able to activate sinx");
    }

    public void SetActive(bool active)
    {
        throw new NotSupportedException("Should not be able to activate sinx");
    }

    /// <summary>
    /// Writes the target only when its count differs, and reports whether it changed.
    /// </summary>
    private bool UpdateTargetCount()
    {
        bool changed = !(sampleTarget.GetCount() == CurrentMaxNumSamples);
        if (changed)
        {
            sampleTarget.SetCount(CurrentMaxNumSamples);
        }
        return changed;
    }

    /// <summary>
    /// The updating flag stops re-entrant updates. Listeners are notified even when nothing
    /// changed.
    /// </summary>
    public void Update(bool force)
    {
        if (!updating)
        {
            updating = true;
            bool changed = UpdateTargetCount();
            // The |= operator does not short-circuit, so UpdateSampleCount runs even after the
            // target count has changed.
            changed |= UpdateSampleCount(force);
            NotifyConfigured();
            updating = false;
        }
    }

    private void ForceUpdate()
    {
        Update(true);
    }

    public int GetValueForIndex(int index)
    {
        return 0;
    }

    public int CurrentNumSamples
    {
        get
        {
            // Read straight from the device with nothing subtracted, which matches ExtraSamples
            // always being 0.
            return deviceSettings.SamplingConfig.CurrentNumSamples;
        }
    }

    public bool NumSamplesLimited
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// The value is dropped, so ExtraSamples stays 0.
    /// </summary>
    public void SetExtraSamples(uint extraSamples)
    {
    }

    /// <summary>
    /// The empty accessors discard subscribers, so handlers added here are never called.
    /// </summary>
    public event ValueChangedHandler<bool> ConfigureComplete
    {
        add
        {
        }
        remove
        {
        }
    }

    public event ValueQueryHandler<bool> ShouldLimit
    {
        add
        {
        }
        remove
        {
        }
    }

    public void ValidateLimitSamples()
    {
    }

    public void Reconfigure()
    {
        // Passes false, unlike ForceUpdate, which passes true.
        Update(false);
    }

    public void SetRange(int start, int end)
    {
    }

    public void SetMaxSamples(int maxSamples)
    {
    }

    public int GetCount()
    {
        return 0;
    }

    public bool IsEnabled()
    {
        return false;
    }

    public bool IsLimited()
    {
        return false;
    }
}
