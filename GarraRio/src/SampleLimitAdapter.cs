/*
 * Keeps the maximum number of samples within fixed bounds and applies it to the device settings.
 * When persisted sampling settings are present, the maximum is pinned to 1256 and the user choice
 * is hidden; otherwise the requested maximum is clamped and applied. Configure is the central
 * path, used by the device-settings change handler, by extra-sample changes and by explicit
 * reconfiguration. The reconfiguring flag makes nested calls into Configure return without doing
 * anything. ConfigureComplete is raised after Configure applies a change and after every
 * ConfigureMaxNumSamples call.
 */
using System;

internal partial class SampleLimitAdapter : ISampleSettings, IConfigurationSource, DeviceComponent
{
    private static readonly Range<int> sampleCountRange;
    private readonly WeakOwnerState ownerState;
    private bool isAttached;
    private readonly SampleCountFactory sampleCountFactory;
    private int maxNumSamples;
    /// <summary>
    /// Set while a configuration pass runs; Configure returns at once while it is true, so changes
    /// raised during a pass cannot start another.
    /// </summary>
    private volatile bool reconfiguring;
    private StateNotifier stateNotifier;
    private PersistanceConfig persistanceConfig;
    private uint extraSamples;
    private bool numSamplesLimited;

    public event ValueChangedHandler<bool> ConfigureComplete;
    public event ValueQueryHandler<bool> ShouldLimit;

    private void OnDeviceSettingsChanged(object sender, EventArgs e)
    {
        Configure(CurrentMaxNumSamples, true);
    }

    /// <summary>
    /// Rounds up to the next multiple of the leading power of ten, always moving up even from an
    /// exact multiple: 345 gives 100 * (1 + 3) = 400, and 300 also gives 400. The count must be
    /// positive, since its Log10 is taken.
    /// </summary>
    private static int RoundUpSampleCount(int count)
    {
        int decade = (int)Math.Pow(10d, (int)Math.Log10(count));
        return decade * (1 + count / decade);
    }

    bool DeviceComponent.IsAttached
    {
        get
        {
            return isAttached;
        }
    }

    public int CurrentNumSamples
    {
        get
        {
            // For example, with 1000 samples on the device and 24 extra samples, this reports 976.
            return deviceSettings.SamplingConfig.CurrentNumSamples - ExtraSamples;
        }
    }

    public bool ShowNumSamplesChoice
    {
        get
        {
            if (PersistanceConfig.AreNotEqual(GetSamplingSettings(), null))
            {
                return false;
            }
            return true;
        }
    }

    public int CurrentMaxNumSamples
    {
        get
        {
            if (PersistanceConfig.AreNotEqual(GetSamplingSettings(), null))
            {
                return 1256;
            }
            return maxNumSamples;
        }
    }

    private void OnSettingsChanged()
    {
        if (SettingsChanged != null)
        {
            SettingsChanged();
        }
    }

    /// <summary>
    /// Does nothing when persisted sampling settings exist. Setting reconfiguring around the update
    /// keeps Configure from running in between, and ConfigureComplete is raised even when the
    /// clamped value is unchanged.
    /// </summary>
    public void ConfigureMaxNumSamples(int maxNumSamples)
    {
        if (PersistanceConfig.AreEqual(GetSamplingSettings(), null))
        {
            reconfiguring = true;
            if (UpdateMaxNumSamples(maxNumSamples, false))
            {
                ApplySampleCount();
            }
            reconfiguring = false;
            if (ConfigureComplete != null)
            {
                ConfigureComplete(false);
            }
        }
    }

    /// <summary>
    /// The limit flag is refreshed first, even when no device setting is active. If none is active,
    /// nothing changes and false is returned. Otherwise the request is clamped to 50 through
    /// 1,000,000,010, and to at most 2,000,006 when extra samples are set or the limit applies. For
    /// example, 10 becomes 50, and 5,000,000 with 100 extra samples becomes 2,000,006. When force
    /// is set, a change is reported even if the value is the same.
    /// </summary>
    private bool UpdateMaxNumSamples(int requested, bool force)
    {
        bool changed = false;
        numSamplesLimited = ShouldLimitSamples();
        if (deviceSettings.AnyActive)
        {
            int count = requested;
            count = Math.Min(count, 1000000010);
            count = Math.Max(count, 50);
            if (extraSamples > 0u || numSamplesLimited)
            {
                count = Math.Min(count, 2000006);
            }
            if (count != maxNumSamples || force)
            {
                changed = true;
                maxNumSamples = count;
            }
        }
        return changed;
    }

    /// <summary>
    /// Reconfigures only when the limit decision differs from the one UpdateMaxNumSamples last
    /// stored.
    /// </summary>
    public void ValidateLimitSamples()
    {
        if (numSamplesLimited != ShouldLimitSamples())
        {
            Configure(maxNumSamples, true);
        }
    }

    public void Reconfigure()
    {
        Configure(maxNumSamples, true);
    }

    public bool NumSamplesLimited
    {
        get
        {
            return numSamplesLimited;
        }
    }

    public int ExtraSamples
    {
        get
        {
            return (int)extraSamples;
        }
    }

    public PersistanceConfig GetSamplingSettings()
    {
        return persistanceConfig;
    }

    /// <summary>
    /// Reconfigures only on a real change; both the cap in UpdateMaxNumSamples and
    /// CurrentNumSamples depend on extraSamples.
    /// </summary>
    public void SetExtraSamples(uint extraSamples)
    {
        if (extraSamples != this.extraSamples)
        {
            this.extraSamples = extraSamples;
            Configure(CurrentMaxNumSamples, true);
        }
    }

    /// <summary>
    /// Both the sample count and the maximum are updated before anything is applied, and
    /// ApplySampleCount runs once if either changed. Notification stays suspended throughout, and
    /// ConfigureComplete fires only after it resumes and only when something changed.
    /// </summary>
    private void Configure(int requested, bool force)
    {
        if (!reconfiguring)
        {
            reconfiguring = true;
            deviceSettings.SuspendNotify();
            bool changed = UpdateSampleCount(sampleCountFactory, force);
            changed |= UpdateMaxNumSamples(requested, force);
            if (changed)
            {
                ApplySampleCount();
            }
            deviceSettings.ResumeNotify();
            if (changed && ConfigureComplete != null)
            {
                ConfigureComplete(false);
            }
            reconfiguring = false;
        }
    }

    /// <summary>
    /// The new settings are stored even when disconnected or detached; the device is configured
    /// only when connected and attached (the spectrum mode's adapter sets its sampling).
    /// </summary>
    public void SetSamplingSettings(PersistanceConfig config)
    {
        persistanceConfig = config;
        if (deviceSettings.IsConnected && isAttached)
        {
            if (PersistanceConfig.AreNotEqual(GetSamplingSettings(), null))
            {
                // 1256 is the same value CurrentMaxNumSamples reports while settings are present.
                Configure(1256, true);
                return;
            }
            Configure(CurrentMaxNumSamples, true);
        }
    }

    public void SetLimitEnabled(bool enabled)
    {
        ownerState.SetEnabled(enabled);
    }

    private class SampleCountHolder
    {
        private int sampleCount;

        public int GetSampleCount()
        {
            return sampleCount;
        }
    }

    internal partial class SampleCountFactory
    {
        /// <summary>
        /// Builds a new factory from this one's sampleCount.
        /// </summary>
        public SampleCountFactory CreateHolder()
        {
            return new SampleCountFactory(sampleCount);
        }
    }
}
