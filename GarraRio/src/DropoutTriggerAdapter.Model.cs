/*
 * Builds, on one device model, a threshold adapter carrying the enabled flag and a dropout trigger
 * that uses window thresholds only when the type is WindowDropout.
 */
using Velbebex.Common.Dal;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

internal partial class DropoutTriggerAdapter
{
    private readonly ThresholdTriggerAdapter myThresholdAdapter;
    private readonly DropoutTrigger myDropoutAdapter;

    public DropoutTriggerAdapter(AdvancedTriggerType type, IDeviceModel deviceModel, bool enabled)
        : base(type, deviceModel)
    {
        bool window = type == AdvancedTriggerType.WindowDropout;
        myThresholdAdapter = new ThresholdTriggerAdapter(deviceModel, enabled);
        myDropoutAdapter = new DropoutTrigger(deviceModel, window);
    }
}
