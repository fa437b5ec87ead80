/*
 * Ties a pulse-width trigger to a device model, tracking attachment and source binding as two
 * flags, and reports when its qualify style needs a two-level source. Attaching does nothing
 * unless the device is connected; it then checks the stored source through ValidateSource.
 */
using Velbebex.Common.Dal;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

internal partial class PulseWidthTriggerAdapter
{
    private readonly IDeviceModel deviceSettings;

    public PulseWidthTriggerAdapter(IDeviceModel deviceSettings, PulseWidthQualifyStyle qualifyStyle)
    {
        this.deviceSettings = deviceSettings;
        this.qualifyStyle = qualifyStyle;
    }

    /// <summary>
    /// Window dwell and runt need a source with two levels.
    /// </summary>
    public SourceCapabilities Capabilities
    {
        get
        {
            return IsWindowStyle(qualifyStyle) || qualifyStyle == PulseWidthQualifyStyle.Runt ? SourceCapabilities.SourceSupportsWindow : SourceCapabilities.None;
        }
    }

    public void AttachToDeviceModel()
    {
        if (deviceSettings.IsConnected)
        {
            isAttached = true;
            int validated = ValidateSource(triggerSource);
            // Any negative result is replaced by source 0; a result of 3 is kept.
            triggerSource = validated > -1 ? validated : 0;
        }
    }

    public void DetachFromDeviceModel()
    {
        isAttached = false;
    }

    public void BindToSources()
    {
        isBound = true;
    }

    public void UnbindFromSources()
    {
        isBound = false;
    }
}
