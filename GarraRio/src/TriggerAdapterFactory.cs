using System;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

/// <summary>
/// Creates the adapter of a trigger type over a device model.
/// </summary>
internal static class TriggerAdapterFactory
{
    /// <summary>
    /// An enabled adapter writes its own threshold settings on attaching; otherwise it takes over
    /// the device's.
    /// </summary>
    public static TriggerAdapterBase Create(AdvancedTriggerType type, IDeviceModel deviceModel, bool enabled)
    {
        switch (type)
        {
            case AdvancedTriggerType.NonAdvancedEdge:
            case AdvancedTriggerType.Edge:
            case AdvancedTriggerType.Window:
                return new WindowTriggerAdapter(type, deviceModel, enabled);
            case AdvancedTriggerType.PulseWidth:
            case AdvancedTriggerType.Interval:
            case AdvancedTriggerType.WindowPulseWidth:
            case AdvancedTriggerType.Runt:
                return new PulseWidthTriggerAdapter2(type, deviceModel, enabled);
            case AdvancedTriggerType.LevelDropout:
            case AdvancedTriggerType.WindowDropout:
                return new DropoutTriggerAdapter(type, deviceModel, enabled);
            case AdvancedTriggerType.Logic:
                return new LogicTriggerAdapter2(type, deviceModel);
            case AdvancedTriggerType.Digital:
                return new DigitalTriggerAdapter(type, deviceModel);
            default:
                throw new ArgumentOutOfRangeException("type");
        }
    }
}
