/*
 * Frequency counter input settings: coupling and range, each with a list of choices; Configure
 * applies device defaults, with an option to force them.
 */
using System;
using Velbebex.Common.DalDefinitions;
using System.Collections.ObjectModel;
using Velbebex.Common.Dal.Settings;

public interface IFreqCounterConfig
{
    ReadOnlyCollection<Coupling> CouplingChoices { get; }
    Coupling Coupling { get; set; }

    ReadOnlyCollection<ChannelConfig> RangeChoices { get; }
    ChannelConfig Range { get; set; }

    void Configure(DeviceDefaults defaults, bool force);
    void SetDefaults();
    IFreqCounterConfig Clone(IDeviceModel newParent);
}
