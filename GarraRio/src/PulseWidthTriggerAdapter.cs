/*
 * Configures a pulse-width style trigger on one trigger source. The qualify style, fixed per
 * instance, and the pulse direction together choose the threshold mode and direction written to
 * that source, along with the pulse qualifier settings in the trigger configuration. While
 * attached, the binding can move only to a source the device lists for this adapter's
 * capabilities, and the adapter is unbound and rebound around the move.
 */
using System;

using Velbebex.Common.Dal;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

internal partial class PulseWidthTriggerAdapter : DeviceComponent, ISourceBindable
{
    private readonly int pulseIndex;
    private readonly PulseWidthQualifyStyle qualifyStyle;
    private PulseDirection direction;
    private int triggerSource;
    private bool isAttached;
    private bool isBound;

    int[] ISourceBindable.SourceBindings
    {
        get
        {
            return new int[] { triggerSource };
        }
        set
        {
            if (isAttached)
            {
                // ValidateSource returns -1 for a source the device does not list, and that leaves
                // the binding unchanged, as does a request for the current source. Only the first
                // element of value is read, so an empty array throws.
                int newSource = ValidateSource(value[0]);
                if (newSource > -1 && triggerSource != newSource)
                {
                    bool wasBound = isBound;
                    ((ISourceBindable)this).UnbindFromSources();
                    triggerSource = newSource;
                    // Rebinding happens only if the adapter was bound before the move, so an
                    // unbound adapter stays unbound.
                    if (wasBound)
                    {
                        ((ISourceBindable)this).BindToSources();
                        return;
                    }
                }
            }
            else
            {
                // While detached, the index is stored without validation.
                triggerSource = value[0];
            }
        }
    }

    bool ISourceBindable.IsBoundToSources
    {
        get
        {
            return isBound;
        }
    }

    public PulseDirection GetDirection()
    {
        return direction;
    }

    public void SetDirection(PulseDirection value)
    {
        // An equal value skips ApplyPulseSettings, so the device is not rewritten when nothing
        // changed.
        if (direction != value)
        {
            direction = value;
            ApplyPulseSettings();
        }
    }

    /// <summary>
    /// The pulse direction follows the chosen polarity in every style except WindowDwell, which
    /// uses Exit for positive and Enter for negative. The trigger direction is the opposite edge
    /// for PulseWidth (positive gives pulse Rising and trigger Falling), the same edge for
    /// Interval, the runt direction for Runt, and Falling or Rising for WindowDwell. Only Runt
    /// turns the pulse qualifier off. An unknown style throws before any setting is touched.
    /// </summary>
    public void ApplyPulseSettings()
    {
        TriggerThresholdDirection pulseDirection, triggerDirection;
        TriggerThresholdMode mode;
        bool pulseEnabled = true;
        switch (qualifyStyle)
        {
            case PulseWidthQualifyStyle.PulseWidth:
                mode = TriggerThresholdMode.Level;
                pulseDirection = direction == PulseDirection.Positive ? TriggerThresholdDirection.Rising : TriggerThresholdDirection.Falling;
                triggerDirection = direction == PulseDirection.Positive ? TriggerThresholdDirection.Falling : TriggerThresholdDirection.Rising;
                break;
            case PulseWidthQualifyStyle.Runt:
                pulseEnabled = false;
                mode = TriggerThresholdMode.Window;
                pulseDirection = direction == PulseDirection.Positive ? TriggerThresholdDirection.Rising : TriggerThresholdDirection.Falling;
                triggerDirection = direction == PulseDirection.Positive ? TriggerThresholdDirection.PositiveRunt : TriggerThresholdDirection.NegativeRunt;
                break;
            case PulseWidthQualifyStyle.Interval:
                mode = TriggerThresholdMode.Level;
                pulseDirection = direction == PulseDirection.Positive ? TriggerThresholdDirection.Rising : TriggerThresholdDirection.Falling;
                triggerDirection = direction == PulseDirection.Positive ? TriggerThresholdDirection.Rising : TriggerThresholdDirection.Falling;
                break;
            case PulseWidthQualifyStyle.WindowDwell:
                mode = TriggerThresholdMode.Window;
                pulseDirection = direction == PulseDirection.Positive ? TriggerThresholdDirection.Exit : TriggerThresholdDirection.Enter;
                triggerDirection = direction == PulseDirection.Positive ? TriggerThresholdDirection.Falling : TriggerThresholdDirection.Rising;
                break;
            default:
                throw new NotSupportedException();
        }
        // Notification stays suspended until the source's mode and direction and both pulse
        // settings have all been written.
        deviceSettings.SuspendNotify();
        ITriggerConfig config = deviceSettings.TriggerConfig;
        config.GetTriggerProperties(triggerSource).ThresholdMode = mode;
        config.GetTriggerProperties(triggerSource).ThresholdDirection = triggerDirection;
        config.PulseEnabled = pulseEnabled;
        config.PulseThresholdDirection = pulseDirection;
        deviceSettings.ResumeNotify();
    }

    /// <summary>
    /// Returns the source when the device lists it as available for this mode, and -1 otherwise.
    /// </summary>
    private int ValidateSource(int source)
    {
        int result = -1;
        foreach (int available in TriggerController.GetSources(deviceSettings, Capabilities))
        {
            if (source == available)
            {
                result = source;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Only WindowDwell counts here, although Runt also selects Window mode in ApplyPulseSettings.
    /// </summary>
    private static bool IsWindowStyle(PulseWidthQualifyStyle style)
    {
        return style == PulseWidthQualifyStyle.WindowDwell;
    }

    private void ReapplyDirection()
    {
        SetDirection(direction);
    }

    public bool IsAttached
    {
        get
        {
            return isAttached;
        }
    }

    internal enum PulseDirection
    {
        Positive = 0,
        Negative = 1,
    }
}
