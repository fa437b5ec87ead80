/*
 * Settings of one analog input channel: enable state, probe and probe range, auto-ranging,
 * coupling and bandwidth limit, each with a list of choices, plus ADC count limits, a divisor and
 * a frequency counter config.
 */
using System;
using System.Collections.ObjectModel;
using Velbebex.Common.Dal.Settings;
using Velbebex.Common.DalDefinitions;

public interface IChannelConfig
{
    void NotifyDeviceChanged();
    void NotifyDeviceChanged(TransformContext transformMaps);

    /// <summary>
    /// Returns a copy bound to newParent, as MemoryConfig.Clone and SamplingConfig.Clone do for
    /// their settings.
    /// </summary>
    IChannelConfig Clone(IDeviceModel newParent);

    int Channel { get; }

    bool Enabled
    {
        get;
        set;
    }

    ProbeSetting Probe
    {
        get;
        set;
    }

    ProbeRangeInfo ProbeRange
    {
        get;
        set;
    }

    bool AutoRangeEnabled
    {
        get;
        set;
    }

    Coupling CouplingMode
    {
        get;
        set;
    }

    int MinAdcCounts { get; }
    int MaxAdcCounts { get; }
    /// <summary>
    /// VoltageConverterFactory returns a DivisorConverter when this is true, else an
    /// AdcVoltageConverter.
    /// </summary>
    bool UseDivisor { get; }
    float Divisor { get; }
    int MissingDataCount { get; }

    BandwidthLimit BandwidthLimit
    {
        get;
        set;
    }

    ReadOnlyCollection<bool> EnabledChoices { get; }

    ProbeSetting[] BuiltInProbeChoices { get; }
    ProbeSetting[] LibraryProbeChoices { get; }
    ProbeSetting[] LoadedProbeChoices { get; }

    ProbeRangeInfo[] ProbeRangeChoices { get; }

    ReadOnlyCollection<Coupling> CouplingModeChoices { get; }

    ReadOnlyCollection<BandwidthLimit> BandwidthLimitChoices { get; }

    ReadOnlyCollection<ChannelConfig> AllDeviceInputRanges { get; }

    bool CanAutoRange { get; }

    event Action<int> ProbeChanged;

    void ChannelRangesChanged();

    IFreqCounterConfig FreqCounterConfig { get; }
}
