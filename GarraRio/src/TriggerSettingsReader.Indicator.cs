using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

partial class TriggerSettingsReader
{
    /// <summary>
    /// An advanced trigger is any type other than the plain edge of the toolbar.
    /// </summary>
    private bool ReadshowIndicator
    {
        get { return _deviceModelAdapters.GetTriggerController().GetAdvancedType() != AdvancedTriggerType.NonAdvancedEdge; }
    }
}
