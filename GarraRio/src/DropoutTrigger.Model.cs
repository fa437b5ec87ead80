/*
 * Sets up a dropout trigger on the device model. Attaching happens only when the device is
 * connected; it validates the source channel and refreshes. NotifyChanged writes threshold and
 * pulse-width settings, but only while attached. The window flag chooses window over level
 * thresholds and makes Capabilities report window support, while binding just flips a flag.
 */
using Velbebex.Common.Dal;

internal partial class DropoutTrigger
{
    private readonly IDeviceModel deviceModel;
    private readonly bool window;

    public DropoutTrigger(IDeviceModel deviceModel, bool window)
    {
        this.deviceModel = deviceModel;
        this.window = window;
    }

    public SourceCapabilities Capabilities
    {
        get { return window ? SourceCapabilities.SourceSupportsWindow : SourceCapabilities.None; }
    }

    public void AttachToDeviceModel()
    {
        if (deviceModel.IsConnected)
        {
            isAttached = true;
            // A negative result from ValidateSource keeps the current channel; any other result
            // replaces it.
            int channel = ValidateSource(sourceChannel);
            sourceChannel = channel > -1 ? channel : sourceChannel;
            Refresh();
        }
    }

    public void DetachFromDeviceModel()
    {
        isAttached = false;
    }

    public void BindToSources()
    {
        isBoundToSources = true;
    }

    public void UnbindFromSources()
    {
        isBoundToSources = false;
    }

    /// <summary>
    /// A dropout fires when the source has crossed neither way for longer than the qualifier's
    /// time: the pulse qualifier on either edge, greater than its time.
    /// </summary>
    private void NotifyChanged()
    {
        if (!isAttached)
        {
            return;
        }
        ITriggerConfig config = deviceModel.TriggerConfig;
        TriggerConfiguration.ChannelTrigger properties = config.GetTriggerProperties(sourceChannel);
        // Window or level follows the constructor's flag; every other setting is the same for
        // both.
        properties.ThresholdMode = window ? TriggerThresholdMode.Window : TriggerThresholdMode.Level;
        properties.ThresholdDirection = TriggerThresholdDirection.RisingOrFalling;
        config.PulseSource = new TriggerSource(sourceChannel);
        config.PulseType = PulseWidthQualifierType.GreaterThan;
        config.PulseThresholdDirection = TriggerThresholdDirection.RisingOrFalling;
        // Enabling comes last, after the source, type and direction are set.
        config.PulseEnabled = true;
    }
}
