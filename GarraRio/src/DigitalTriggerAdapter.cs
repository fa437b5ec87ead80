/*
 * Keeps the device model both in its own field and inside a new DigitalAdapter built on it;
 * _suppressBind simply reads IsBound.
 */
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

internal partial class DigitalTriggerAdapter
{
    private readonly IDeviceModel _claimedResourceManager;
    private readonly DigitalAdapter _simpleLogicAnalyser;

    public DigitalTriggerAdapter(AdvancedTriggerType type, IDeviceModel deviceModel)
        : base(type, deviceModel)
    {
        _claimedResourceManager = deviceModel;
        _simpleLogicAnalyser = new DigitalAdapter(deviceModel);
    }

    private bool _suppressBind
    {
        get { return IsBound; }
    }
}
