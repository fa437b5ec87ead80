/*
 * Keeps the device model it was built with and makes a LogicTriggerAdapter over that same model at
 * construction. myIsBound just reads the base IsBound.
 */
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

internal partial class LogicTriggerAdapter2
{
    private readonly IDeviceModel myDeviceModel;
    private readonly LogicTriggerAdapter mySimpleLogicAdapter;

    public LogicTriggerAdapter2(AdvancedTriggerType type, IDeviceModel deviceModel)
        : base(type, deviceModel)
    {
        myDeviceModel = deviceModel;
        mySimpleLogicAdapter = new LogicTriggerAdapter(deviceModel);
    }

    private bool myIsBound
    {
        get { return IsBound; }
    }
}
