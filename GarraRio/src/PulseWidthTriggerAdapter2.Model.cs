using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

internal partial class PulseWidthTriggerAdapter2
{
    private readonly ThresholdTriggerAdapter myThresholdAdapter;
    private readonly PulseWidthTriggerAdapter myPulseDirectionAdapter;

    public PulseWidthTriggerAdapter2(AdvancedTriggerType type, IDeviceModel deviceModel, bool enabled)
        : base(type, deviceModel)
    {
        myThresholdAdapter = new ThresholdTriggerAdapter(deviceModel, enabled);
        myPulseDirectionAdapter = new PulseWidthTriggerAdapter(deviceModel, ToQualifyStyle(type));
    }

    /// <summary>
    /// The pulse qualifier is this type's: its edges and threshold mode are written for the source.
    /// </summary>
    protected override void DoMakeSourceClaims()
    {
        myPulseDirectionAdapter.ApplyPulseSettings();
    }
}
