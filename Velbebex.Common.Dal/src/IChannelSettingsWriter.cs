/// <summary>
/// Internal write side for channel enable, coupling and bandwidth limit, each returning a bool.
/// </summary>
internal interface IChannelSettingsWriter
{
    bool SetChannelEnabled(bool enabled);

    bool SetCouplingMode(Velbebex.Common.DalDefinitions.Coupling coupling);

    bool SetBandwidthLimit(Velbebex.Common.Dal.Settings.BandwidthLimit bandwidthLimit);
}
