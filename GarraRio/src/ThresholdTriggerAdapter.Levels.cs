using System.ComponentModel;
using Velbebex.Common.Dal;

internal partial class ThresholdTriggerAdapter
{
    private readonly IDeviceModel settings;
    private float upperThreshold;
    private float lowerThreshold;
    private TriggerConfiguration.ChannelTrigger boundProperties;

    public ThresholdTriggerAdapter(IDeviceModel settings, bool enabled)
    {
        this.settings = settings;
        this.enabled = enabled;
    }

    public float GetUpperThreshold()
    {
        return upperThreshold;
    }

    public void SetUpperThreshold(float volts)
    {
        upperThreshold = volts;
        if (isAttached)
        {
            ConfigureFromSettings();
        }
    }

    public float GetLowerThreshold()
    {
        return lowerThreshold;
    }

    public void SetLowerThreshold(float volts)
    {
        lowerThreshold = volts;
        if (isAttached)
        {
            ConfigureFromSettings();
        }
    }

    /// <summary>
    /// Writes this adapter's levels, threshold mode, direction and hysteresis to its source; the
    /// second level and the hysteresis only where the source has them.
    /// </summary>
    private void ConfigureFromSettings()
    {
        // Read first: a write reported back by the device reloads these fields.
        float upper = upperThreshold, lower = lowerThreshold, hyst = hysteresis;
        TriggerThresholdMode mode = triggerMode;
        TriggerThresholdDirection dir = direction;
        ITriggerConfig config = settings.TriggerConfig;
        TriggerConfiguration.ChannelTrigger properties = config.GetTriggerProperties(triggerSource);
        settings.SuspendNotify();
        properties.LevelVolts = upper;
        if (config.SupportsWindowTrigger(triggerSource))
        {
            properties.UpperLevelVolts = lower;
        }
        properties.ThresholdMode = mode;
        properties.ThresholdDirection = dir;
        if (config.GetHasConfigurableHysteresis(triggerSource))
        {
            properties.Hysteresis = hyst;
        }
        settings.ResumeNotify();
    }

    /// <summary>
    /// While bound, what the device reports for the source is read back into this adapter.
    /// </summary>
    public void BindToSources()
    {
        if (!isBound)
        {
            boundProperties = settings.TriggerConfig.GetTriggerProperties(triggerSource);
            boundProperties.PropertyChanged += OnSourceChanged;
            isBound = true;
        }
    }

    public void UnbindFromSources()
    {
        if (isBound)
        {
            boundProperties.PropertyChanged -= OnSourceChanged;
            boundProperties = null;
            isBound = false;
        }
    }

    private void OnSourceChanged(object sender, PropertyChangedEventArgs e)
    {
        LoadTriggerProperties();
    }
}
