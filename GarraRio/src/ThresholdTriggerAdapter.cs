/*
 * Binds a threshold trigger to one source and mirrors that source's trigger levels, mode,
 * direction and hysteresis. On attach, an enabled adapter configures from its settings, while a
 * disabled one loads the device's current values. Moving the source while attached always
 * reconfigures.
 */
using Velbebex.Common.Dal;

internal partial class ThresholdTriggerAdapter : DeviceComponent, ISourceBindable
{
    private bool enabled;
    private bool isAttached;
    private bool isBound;
    private int triggerSource;

    private TriggerThresholdMode triggerMode;
    private TriggerThresholdDirection direction;
    private float hysteresis;

    public bool GetEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    int[] ISourceBindable.SourceBindings
    {
        get { return new int[] { triggerSource }; }
        set
        {
            if (isAttached)
            {
                // An out-of-range index becomes 0. ConfigureFromSettings runs after any real
                // change, whether or not the adapter was bound.
                int newIndex = ValidatedSourceIndex(value[0]);
                if (triggerSource != newIndex)
                {
                    bool wasBound = isBound;
                    ((ISourceBindable)this).UnbindFromSources();
                    triggerSource = newIndex;
                    if (wasBound)
                    {
                        ((ISourceBindable)this).BindToSources();
                    }
                    ConfigureFromSettings();
                    return;
                }
            }
            else
            {
                triggerSource = value[0];
            }
        }
    }

    bool ISourceBindable.IsBoundToSources
    {
        get { return isBound; }
    }

    /// <summary>
    /// The second level is read only for sources that support a window trigger, and hysteresis only
    /// where it is configurable; otherwise those fields keep their earlier values.
    /// </summary>
    public void LoadTriggerProperties()
    {
        ITriggerConfig config = settings.TriggerConfig;
        upperThreshold = config.GetTriggerProperties(triggerSource).LevelVolts;
        if (config.SupportsWindowTrigger(triggerSource))
        {
            lowerThreshold = config.GetTriggerProperties(triggerSource).UpperLevelVolts;
        }
        triggerMode = config.GetTriggerProperties(triggerSource).ThresholdMode;
        direction = config.GetTriggerProperties(triggerSource).ThresholdDirection;
        if (config.GetHasConfigurableHysteresis(triggerSource))
        {
            hysteresis = config.GetTriggerProperties(triggerSource).Hysteresis;
        }
    }

    private int ValidatedSourceIndex(int sourceIndex)
    {
        // For example, with 4 sources, -1 and 4 both become 0, while 3 is kept.
        return (sourceIndex < 0 || sourceIndex >= settings.TriggerConfig.NumSources) ? 0 : sourceIndex;
    }

    /// <summary>
    /// Does nothing while disconnected. Validation comes before binding because the index may have
    /// been set while detached.
    /// </summary>
    public void AttachToDeviceModel()
    {
        if (settings.IsConnected)
        {
            isAttached = true;
            triggerSource = ValidatedSourceIndex(triggerSource);
            ((ISourceBindable)this).BindToSources();
            if (enabled)
            {
                ConfigureFromSettings();
                return;
            }
            LoadTriggerProperties();
        }
    }

    /// <summary>
    /// Skipped while disconnected, which leaves the adapter attached.
    /// </summary>
    public void DetachFromDeviceModel()
    {
        if (isAttached && settings.IsConnected)
        {
            ((ISourceBindable)this).UnbindFromSources();
            isAttached = false;
        }
    }

    public bool IsAttached
    {
        get { return isAttached; }
    }
}
