using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

internal partial class AdvancedTriggerAdapter
{
    /// <summary>
    /// The logic and digital adapters are kept, so switching back to them restores their pins; the
    /// other types share one slot holding the last adapter made.
    /// </summary>
    public TriggerAdapterBase GetAdapter(AdvancedTriggerType type, IDeviceModel deviceModel)
    {
        switch (ToAdapterType(type))
        {
            case AdapterType.Logic:
                if (logicAdapter == null)
                {
                    logicAdapter = TriggerAdapterFactory.Create(type, deviceModel, true);
                }
                return (TriggerAdapterBase)logicAdapter;
            case AdapterType.Digital:
                if (digitalAdapter == null)
                {
                    digitalAdapter = TriggerAdapterFactory.Create(type, deviceModel, true);
                }
                return (TriggerAdapterBase)digitalAdapter;
            default:
                if (adapter == null || ((TriggerAdapterBase)adapter).GetAdvancedType() != type)
                {
                    adapter = TriggerAdapterFactory.Create(type, deviceModel, true);
                }
                return (TriggerAdapterBase)adapter;
        }
    }
}
