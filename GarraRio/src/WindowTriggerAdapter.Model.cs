using Velbebex.Common.Dal;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

internal partial class WindowTriggerAdapter
{
    private readonly AdvancedTriggerType myTriggerType;
    private readonly IDeviceModel myDeviceModel;
    private readonly ThresholdTriggerAdapter myThresholdAdapter;
    private readonly StateDirectionAdapter myDirectionAdapter;

    /// <summary>
    /// Serves the edge types and the window type.
    /// </summary>
    public WindowTriggerAdapter(AdvancedTriggerType type, IDeviceModel deviceModel, bool enabled)
        : base(type, deviceModel)
    {
        myTriggerType = type;
        myDeviceModel = deviceModel;
        myThresholdAdapter = new ThresholdTriggerAdapter(deviceModel, enabled);
        myDirectionAdapter = new StateDirectionAdapter(deviceModel, type != AdvancedTriggerType.Window);
    }

    /// <summary>
    /// Besides releasing the pulse qualifier, the main source gets two levels for the window type
    /// and one for the edges.
    /// </summary>
    protected override void DoMakeSourceClaims()
    {
        base.DoMakeSourceClaims();
        myDeviceModel.TriggerConfig.GetTriggerProperties(MainSource).ThresholdMode = myTriggerType == AdvancedTriggerType.Window ? TriggerThresholdMode.Window : TriggerThresholdMode.Level;
    }
}
