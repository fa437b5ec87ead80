/*
 * An analog channel that also tracks which SAM probe is selected. A new channel starts with
 * Resistance, and Clone copies the current probe. All three constructors set currentSAMProbe under
 * the parent's lock, after the base constructor has run.
 */
using Velbebex.Common.Dal.Settings;
using Velbebex.Common.Dal;

public sealed partial class SamProbeChannel : AnalogChannel, ISamProbeConfig, IChannelConfig
{
    private SAMProbe currentSAMProbe;
    public SamProbeChannel(IDeviceModel parent, int channel)
        : base(parent, channel)
    {
        lock (this.parent.Lock)
        {
            currentSAMProbe = SAMProbe.Resistance;
            SetDefaults();
        }
    }
    private SamProbeChannel(SamProbeChannel copyFrom, IDeviceModel newParent)
        : base(copyFrom, newParent)
    {
        lock (parent.Lock)
        {
            currentSAMProbe = copyFrom.currentSAMProbe;
        }
    }
    private SamProbeChannel(AnalogChannel channelConfig, SAMProbe samProbe, IDeviceModel parent)
        : base(channelConfig, parent)
    {
        lock (this.parent.Lock)
        {
            currentSAMProbe = samProbe;
        }
    }
    public SAMProbe CurrentSAMProbe()
    {
        return currentSAMProbe;
    }
    public static bool HasSamFeature(IDeviceModel id)
    {
        FeatureSet features = id.GetFeatures();
        if (features == null) { return false; }
        return features.a(FeatureId.a(20));
    }
    public bool SupportsSam { get { return HasSamFeature(parent); } }
    public void SamProbeChanged()
    {
        // A change is pushed first to the matching channel of the working-copy parent, which
        // repeats this up its own chain. Only after that does the local UpdateSamProbe(false) run.
        if (parent.WorkingCopyParent != null)
        {
            SamProbeChannel otherChannel = parent.WorkingCopyParent.CaptureConfig.a(channelIndex) as SamProbeChannel;
            if (otherChannel != null)
            {
                otherChannel.SamProbeChanged();
            }
        }
        UpdateSamProbe(false);
    }
    protected override void DoConfigureProbe(ProbeSetting probe)
    {
        // The probe argument is not used. UpdateSamProbe runs with true here, unlike the false
        // passed from SamProbeChanged.
        UpdateSamProbe(true);
    }
    protected override void AdaptSettings(AnalogChannel.SetupSnapshot setup, bool isSam)
    {
        // The isSam argument is replaced by true, so the base always receives true whatever the
        // caller passed.
        base.AdaptSettings(setup, true);
    }
    public override IChannelConfig Clone(IDeviceModel newParent)
    {
        return new SamProbeChannel(this, newParent);
    }
}
