/*
 * Keeps three adapter slots, all null after construction, and maps an advanced trigger type to its
 * adapter type.
 */
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

internal partial class AdvancedTriggerAdapter
{
    private object adapter;
    private object logicAdapter;
    private object digitalAdapter;

    public AdvancedTriggerAdapter()
    {
        adapter = null;
        logicAdapter = null;
        digitalAdapter = null;
    }

    private static AdapterType ToAdapterType(AdvancedTriggerType type)
    {
        AdapterType result;
        switch (type)
        {
            case AdvancedTriggerType.Logic:
                result = AdapterType.Logic;
                break;
            case AdvancedTriggerType.Digital:
                result = AdapterType.Digital;
                break;
            // Any type other than Logic or Digital, including a value outside the enum, maps to
            // AdapterType.None rather than throwing.
            default:
                result = AdapterType.None;
                break;
        }
        return result;
    }
}
