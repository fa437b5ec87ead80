/*
 * Defines the abstract driver handle for one scope unit: subclasses implement each driver call,
 * and this class adds a shared lock and default answers about what the unit can do. Optional
 * features come as a Has property plus a setter. The base reports each feature as absent, and its
 * setter throws NotSupportedException, so a subclass that supports a feature overrides both.
 * Closing runs from the protected CloseUnit override, which takes the lock, through the explicit
 * IScopeDriver.CloseUnit to the abstract Close.
 */
using System;
using Velbebex.Common.DalDefinitions;

/// <summary>
/// Handle of a scope unit: the calls into its driver. Callers hold SyncRoot around a sequence of
/// calls.
/// </summary>
public abstract class DeviceHandle : DeviceHandle2, IScopeDriver
{
    /// <summary>
    /// The one lock object for the handle. It is handed out as SyncRoot and is also taken by
    /// CloseUnit, so a close waits until no caller holds SyncRoot around a call sequence.
    /// </summary>
    private readonly object syncRoot = new object();

    protected DeviceHandle(DeviceIdentity identity) : base(identity)
    {
    }

    public object SyncRoot
    {
        get { return syncRoot; }
    }

    public abstract short Id { get; }

    /// <summary>
    /// Whether the unit's generator takes the built-in wave types (else only arbitrary waveforms).
    /// </summary>
    public virtual bool HasBuiltInSiggen
    {
        // Default is true, so a subclass whose generator only plays arbitrary waveforms must
        // override this to false.
        get { return true; }
    }

    /// <summary>
    /// Whether the unit lights its probes (SetProbeLight).
    /// </summary>
    public virtual bool HasProbeLight
    {
        get { return false; }
    }

    /// <summary>
    /// Throws to match HasProbeLight being false; a subclass that returns true there must override
    /// this too.
    /// </summary>
    public virtual StandardDriverStatusCode SetProbeLight(bool on)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Whether the unit triggers on windows, states, runts and qualified pulses (SetAdvancedTrigger).
    /// </summary>
    public virtual bool HasAdvancedTrigger
    {
        get { return false; }
    }

    /// <summary>
    /// Same pairing as SetProbeLight: it throws unless a subclass that reports HasAdvancedTrigger
    /// overrides it.
    /// </summary>
    public virtual StandardDriverStatusCode SetAdvancedTrigger(TriggerCondition condition)
    {
        throw new NotSupportedException();
    }

    protected override void CloseUnit()
    {
        // Taking the lock first keeps Close from running in the middle of another thread's locked
        // call sequence. Monitor locks are reentrant, so a caller already holding SyncRoot can
        // close without deadlock.
        lock (syncRoot)
        {
            ((IScopeDriver)this).CloseUnit();
        }
    }

    /// <summary>
    /// This explicit implementation goes straight to Close without taking the lock; only the
    /// protected CloseUnit path is serialised.
    /// </summary>
    StandardDriverStatusCode IScopeDriver.CloseUnit()
    {
        return Close();
    }

    protected abstract StandardDriverStatusCode Close();

    public abstract StandardDriverStatusCode SetChannel(NativeDriver.Channel channel, bool enabled, Coupling coupling, IFeatureValue.InputRange range);

    public abstract StandardDriverStatusCode SetSimpleTrigger(bool enabled, NativeDriver.Channel source, short threshold, DriverThresholdDirection direction, uint delay, short autoTriggerMs);

    public abstract StandardDriverStatusCode SetDataBuffer(NativeDriver.Channel channel, short[] buffer, int bufferLth, ushort segmentIndex);

    /// <summary>
    /// noOfSamples is passed by ref, so the implementation can write back a count other than the
    /// one requested.
    /// </summary>
    public abstract StandardDriverStatusCode GetValues(uint startIndex, ref uint noOfSamples, uint downSampleRatio, IFeatureValue.DownSampleRatioMode downSampleRatioMode, ushort segmentIndex, out short overflow);

    /// <summary>
    /// sampleInterval is likewise by ref and may come back changed from the value asked for.
    /// </summary>
    public abstract StandardDriverStatusCode RunStreaming(ref uint sampleInterval, IFeatureValue.TimeUnits sampleIntervalTimeUnits, uint maxPreTriggerSamples, uint maxPostTriggerSamples, bool autoStop, uint downSampleRatio, IFeatureValue.DownSampleRatioMode downSampleRatioMode, uint overviewBufferSize);

    public abstract StandardDriverStatusCode GetAnalogueOffsetRange(Coupling coupling, IFeatureValue.InputRange range, out float minAnalogOffset, out float maxAnalogOffset);

    public abstract StandardDriverStatusCode MemorySegments(uint nSegments, out int nMaxSamples);
    public abstract StandardDriverStatusCode GetTimebase(uint timebase, int noSamples, out float timeIntervalNanoseconds, short oversamples, out int maxSamples, uint segmentIndex);
    public abstract StandardDriverStatusCode GetTimebaseStateless(short enabledChannelFlags, short etsMode, short etsInterleave, uint timebase, uint nSamples, out double timeInterval, short oversample, out int maxSamples, uint nSegments);
    public abstract StandardDriverStatusCode RunBlock(int preTriggerSamples, int postTriggerSamples, uint timebase, short oversample, out int timeIndisposedMs, uint segmentIndex, NativeDriver.ReadyCallback lpReady, IntPtr pParameter);
    public abstract StandardDriverStatusCode IsReady(out bool ready);
    public abstract StandardDriverStatusCode GetStreamingLatestValues(NativeDriver.StreamingReadyCallback lpReady, IntPtr pParameter);
    public abstract StandardDriverStatusCode Stop();
    public abstract StandardDriverStatusCode SetNoOfCaptures(uint nCaptures);
    public abstract StandardDriverStatusCode PingUnit();
    public abstract StandardDriverStatusCode SetSigGenBuiltIn(bool on, NativeDriver.Channel channel, float frequencyHz, float amplitudeV, float offsetV, WaveType waveType);
    public abstract StandardDriverStatusCode SetSigGenArbitrary(bool on, NativeDriver.Channel channel, float frequencyHz, float amplitudeV, float offsetV, short[] waveform);
    public abstract StandardDriverStatusCode SetEtsTimeBuffer(long[] buffer, uint bufferLth);
    public abstract StandardDriverStatusCode SetTriggerDelay(uint delay);
    public abstract StandardDriverStatusCode IsTriggerOrPulseWidthQualifierEnabled(out bool triggerEnabled, out bool pulseWidthQualifierEnabled);
    public abstract StandardDriverStatusCode GetNoOfCaptures(out uint nCaptures);
    public abstract StandardDriverStatusCode NumStreamingValues(out int numSamples);

    /// <summary>
    /// Only calls Release; it takes no lock and does not call Close itself.
    /// </summary>
    public void Dispose()
    {
        Release();
    }
}
