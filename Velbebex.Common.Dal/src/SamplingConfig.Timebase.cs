/*
 * Keeps a capture's sampling interval and sample count, seeded from device defaults, and derives
 * the ETS timebase and the collection time from them. bnq sets the starting state,
 * ConfigureSamplingInterval changes the interval under the device model's lock, and
 * NotifyDeviceChanged pushes the current count and progressive block mode again. Both sample-count
 * ranges are looked up afresh from the device's features on every read.
 */
using Velbebex.Common.Dal;

public partial class SamplingConfig
{
    /// <summary>
    /// The sampling interval.
    /// </summary>
    private TimeInterval bff;

    /// <summary>
    /// Starts from the device's defaults and a 1 µs sampling interval.
    /// </summary>
    private void bnq()
    {
        bff = TimeInterval.FromNanoseconds(1000);
        DeviceDefaults defaults = deviceModel.Device == null ? null : deviceModel.Device.Defaults;
        if (defaults != null)
        {
            // Uses the same feature id that QueryNumSamplesRange reads, so the default count and
            // its range come from one feature.
            currentNumSamples = (int)defaults.a(FeatureId.a(3));
            useProgressiveBlockMode = (bool)defaults.a(FeatureId.a(10));
        }
        canUseProgressiveBlockMode = true;
    }

    /// <summary>
    /// Rapid capture needs the device's rapid feature.
    /// </summary>
    private bool a()
    {
        FeatureSet features = GetFeatures();
        return features != null && features.a(FeatureId.a(67));
    }

    bool ISamplingConfig.CanUseProgressiveBlockMode
    {
        get { return canUseProgressiveBlockMode; }
        set { CanUseProgressiveBlockMode = value; }
    }

    public ValueRange<int> BlockNumSamplesRange
    {
        get { return QueryNumSamplesRange(); }
    }

    public ValueRange<int> ProgressiveNumSamplesRange
    {
        get { return QueryNumSamplesRange(); }
    }

    private ValueRange<int> QueryNumSamplesRange()
    {
        FeatureSet features = GetFeatures();
        // Null when there is no feature set or the feature is not an IComparableFeature<int>, so
        // readers of both range properties must handle null.
        IComparableFeature<int> feature = features == null ? null : features.Find(FeatureId.a(3)) as IComparableFeature<int>;
        return feature == null ? null : feature.QueryRange(deviceModel);
    }

    /// <summary>
    /// ETS samples at the interval divided by the interleave, as a timebase in picoseconds.
    /// </summary>
    public uint EtsSamplingTimebase
    {
        // Example: 1 µs is 1,000,000 ps, and with interleave 10 that gives 100,000; an interleave
        // of 0 or less counts as 1.
        get { return (uint)(bff.ToUnits(-12) / (ulong)System.Math.Max(currentEtsInterleave, 1)); }
    }

    public TimeInterval CurrentSamplingInterval
    {
        get { return bff; }
    }

    public void ConfigureSamplingInterval(TimeInterval interval)
    {
        lock (deviceModel.Lock) {
            bff = interval;
        }
    }

    public float? CalculateCollectionTime()
    {
        // Interval in seconds times sample count: 1 µs and 10,000 samples give 0.01 s.
        return bff.TimeUnitsToMicroseconds() * 1e-6f * currentNumSamples;
    }

    public void NotifyDeviceChanged()
    {
        RequestNumSamples(currentNumSamples, true);
        RequestProgressiveBlockMode(useProgressiveBlockMode, true);
    }
}
