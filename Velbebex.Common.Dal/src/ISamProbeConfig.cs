/*
 * Channel config that also exposes SAM probe support and the current SAM probe.
 */
using Velbebex.Common.Dal.Settings;

public interface ISamProbeConfig : IChannelConfig
{
    SAMProbe CurrentSAMProbe();

    void SamProbeChanged();

    bool SupportsSam { get; }
}
