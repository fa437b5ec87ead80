/*
 * Sampling settings: the sample count and its range, ETS interleave and cycles, rapid and
 * progressive block modes, sampling interval and timebase. The Configure methods request changes,
 * while the Current properties report the values that were stored.
 */
using Velbebex.Common;

public interface ISamplingConfig
{
    /// <summary>
    /// SamplingConfig returns the progressive range when progressive block mode is on, and the
    /// block range otherwise.
    /// </summary>
    ValueRange<int> NumSamplesRange { get; }

    bool CanUseProgressiveBlockMode { get; set; }

    int CurrentNumSamples { get; }

    bool IsUsingEts { get; }

    int CurrentEtsInterleave { get; }

    int CurrentEtsCycles { get; }

    void ConfigureNumSamples(int numSamples);

    void ConfigureEtsCycles(int numCycles);

    void ConfigureUseRapid(bool useRapid);

    ISamplingConfig Clone(IDeviceModel newParent);

    bool UseProgressiveBlockMode { get; set; }

    bool UseRapidCapture { get; }

    ValueRange<int> BlockNumSamplesRange { get; }

    ValueRange<int> ProgressiveNumSamplesRange { get; }

    uint EtsSamplingTimebase { get; }

    TimeInterval CurrentSamplingInterval { get; }

    /// <summary>
    /// Seconds that CurrentNumSamples take at the current sampling interval.
    /// </summary>
    float? CalculateCollectionTime();

    void NotifyDeviceChanged();
}
