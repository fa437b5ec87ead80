/*
 * Reads trigger settings through the CaptureWindow2 trigger controller and reduces them to display
 * values: the main source's hysteresis and whether the rising and falling threshold indicators
 * apply. Every member looks up the main source again through TriggerDirectionNames.GetMainSource.
 * A negative result means there is no main source, and each member then returns its default.
 */
using System;
using Velbebex.Common.Dal;
using Velbebex.Common.Dal.Settings;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

partial class TriggerSettingsReader
{
    private readonly CaptureWindow2 _deviceModelAdapters;
    
    public TriggerSettingsReader(CaptureWindow2 deviceModelAdapters)
    {
        _deviceModelAdapters = deviceModelAdapters;
    }

    public CaptureWindow2 GetDeviceModelAdapters()
    {
        return _deviceModelAdapters;
    }

    public Nullable<float> GetHysteresis()
    {
        int triggerSource = TriggerDirectionNames.GetMainSource(_deviceModelAdapters);

        // Stays null when there is no main source; otherwise it takes that source's hysteresis.
        Nullable<float> hysteresis = null;
        if (triggerSource > -1)
        {
            hysteresis = _deviceModelAdapters.GetTriggerController().TriggerConfig.GetTriggerProperties(triggerSource).Hysteresis;
        }

        return hysteresis;
    }

    /// <summary>
    /// Both properties return the same ReadshowIndicator value, so they never differ from each
    /// other.
    /// </summary>
    public bool IsAdvancedTriggerEnabled
    {
        get { return ReadshowIndicator; }
    }

    public bool IsAdvancedTriggerActive
    {
        get { return ReadshowIndicator; }
    }

    /// <summary>
    /// True only if the advanced type uses a channel source, the index is below NumSources, the
    /// direction is Rising, RisingOrFalling or Above, and the source is analog. Example: source 2
    /// of 4, Edge type, RisingOrFalling on an analog channel gives true; the same on a non-analog
    /// source gives false.
    /// </summary>
    public bool HasRisingThreshold
    {
        get
        {
            int triggerSource = TriggerDirectionNames.GetMainSource(_deviceModelAdapters);

            bool showIndicator = false;

            if (triggerSource > -1)
            {
                TriggerConfiguration triggerConfig = _deviceModelAdapters.GetTriggerController().TriggerConfig;
                // The NumSources bound keeps GetTriggerProperties from being asked for an index
                // beyond the configured sources.
                if (IsTriggerTypeChannelSource && triggerSource < triggerConfig.NumSources)
                {
                    TriggerThresholdDirection thresholdDirection = triggerConfig.GetTriggerProperties(triggerSource).ThresholdDirection;
                    showIndicator = (thresholdDirection == TriggerThresholdDirection.Rising ||
                                     thresholdDirection == TriggerThresholdDirection.RisingOrFalling ||
                                     thresholdDirection == TriggerThresholdDirection.Above);
                    showIndicator &= triggerConfig.GetSourceType(triggerSource) == TriggerChannelType.AnalogChannel;
                }
            }

            return showIndicator;
        }
    }

    /// <summary>
    /// Mirrors HasRisingThreshold with Falling, RisingOrFalling or Below, so RisingOrFalling makes
    /// both properties true at once.
    /// </summary>
    public bool HasFallingThreshold
    {
        get
        {
            int triggerSource = TriggerDirectionNames.GetMainSource(_deviceModelAdapters);

            bool showTrigger = false;

            if (triggerSource > -1)
            {
                var triggerConfig = _deviceModelAdapters.GetTriggerController().TriggerConfig;

                if (IsTriggerTypeChannelSource && triggerSource < triggerConfig.NumSources)
                {
                    TriggerThresholdDirection thresholdDirection = triggerConfig.GetTriggerProperties(triggerSource).ThresholdDirection;
                    showTrigger =
                        thresholdDirection == TriggerThresholdDirection.Falling
                        || thresholdDirection == TriggerThresholdDirection.RisingOrFalling
                        || thresholdDirection == TriggerThresholdDirection.Below;
                    showTrigger &= triggerConfig.GetSourceType(triggerSource) == TriggerChannelType.AnalogChannel;
                }
            }

            return showTrigger;
        }
    }

    /// <summary>
    /// Edge, PulseWidth, Interval and LevelDropout count as channel-sourced. Any other advanced
    /// type returns false, which turns off both threshold indicators.
    /// </summary>
    private bool IsTriggerTypeChannelSource
    {
        get
        {
            switch (_deviceModelAdapters.GetTriggerController().GetAdvancedType())
            {
                case AdvancedTriggerType.Edge:
                case AdvancedTriggerType.PulseWidth:
                case AdvancedTriggerType.Interval:
                case AdvancedTriggerType.LevelDropout:
                {
                    return true;
                }
            }

            return false;
        }
    }
}
