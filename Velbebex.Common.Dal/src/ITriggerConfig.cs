/*
 * Trigger settings for a device model: analog and logic-analyser sources with per-source
 * properties and capability queries, the trigger mode and its choices, pre-trigger, time delay and
 * a pulse-width qualifier. Values are read through the Current properties and written through
 * set-only properties, and ITriggerSetter has a Set method for each of those writes.
 */
using System.Collections.ObjectModel;
using Velbebex.Common.Dal;
using Velbebex.Common.Dal.Settings;
using System.Collections.Generic;

public interface ITriggerConfig
{
    ITriggerConfig Clone(IDeviceModel newParent);

    void NotifyDeviceChanged();

    /// <summary>
    /// Analog and logic-analyser sources are counted and listed separately.
    /// </summary>
    int NumSources { get; }
    int NumLogicAnalyserSources { get; }

    ReadOnlyCollection<int> SourceChannels { get; }
    ReadOnlyCollection<int> LogicAnalyserSourceChannels { get; }

    TriggerConfiguration.ChannelTrigger GetTriggerProperties(int source);
    TriggerConfiguration.LogicAnalyserTrigger GetLogicAnalyserTriggerProperties(int source);

    bool MainSourceIsLogic { get; }
    TriggerChannelType GetSourceType(int source);

    // common behaviours
    ReadOnlyCollection<TriggerMode> ModeChoices
    {
        get;
    }

    /// <summary>
    /// Availability of the ETS, rapid and single modes can be set, along with the rapid block
    /// count.
    /// </summary>
    bool EtsAvailable { get; set; }
    bool RapidAvailable { get; set; }
    bool SingleAvailable { get; set; }
    int NumRapidBlocks { get; set; }

    int GetLogicAnalyserSourceIndex();

    /// <summary>
    /// Each capability query answers only for the source it is given.
    /// </summary>
    bool SupportsWindowTrigger(int source);
    bool SupportsStateDirections(int source);
    bool SupportsBidirectionalThreshold(int source);
    bool SupportsRuntTrigger(int source);
    TriggerThresholdMode[] GetThresholdModeChoices(int source);
    bool GetHasConfigurableHysteresis(int source);
    TriggerThresholdDirection[] GetThresholdDirectionChoices(int source);

    bool HasPulseQualifier { get; }
    int[] PulseSourceChannels { get; }
    PulseWidthQualifierType[] PulseTypeChoices { get; }

    // current values
    TriggerSource CurrentSource { get; }
    ReadOnlyCollection<TriggerChannel> CurrentUsedSources { get; }
    TriggerMode CurrentMode { get; }
    bool CurrentLATriggerEnabled { get; }
    float CurrentPreTrigger { get; }
    bool CurrentTimeDelayEnabled { get; }

    bool PulseEnabled { get; set; }
    TriggerSource PulseSource { get; set; }
    TriggerThresholdDirection PulseThresholdDirection { get; set; }
    PulseWidthQualifierType PulseType { get; set; }

    // ConfigureXxx
    TriggerSource Source { set; }
    TriggerMode Mode { set; }
    bool LATriggerEnabled { set; }
    float PreTrigger { set; }
    bool TimeDelayEnabled { set; }
    TriggerChannel[] UsedPulseSources { get; }

    IEnumerable<int> AllSourceChannels { get; }
    IEnumerable<int> AllAnalogSourceChannels { get; }

    /// <summary>
    /// Microseconds from the start of a collection to its first sample.
    /// </summary>
    long CalculateAdjustedCollectionStartTime();
}
