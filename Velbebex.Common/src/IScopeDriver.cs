/*
 * Declares the calls into a scope unit's driver; every method except Id returns a
 * StandardDriverStatusCode and hands back any other result through out parameters. The interface
 * also extends IDisposable.
 */
using System;
using Velbebex.Common.DalDefinitions;

/// <summary>
/// Defines the calls into a scope device driver.
/// </summary>
public interface IScopeDriver : IDisposable
{
	StandardDriverStatusCode CloseUnit();
	StandardDriverStatusCode MemorySegments(uint nSegments, out int nMaxSamples);
	StandardDriverStatusCode GetTimebase(uint timebase, int noSamples, out float timeIntervalNanoseconds, short oversamples, out int maxSamples, uint segmentIndex);
	/// <summary>
	/// Unlike GetTimebase, this takes the enabled channel flags, ETS settings and segment count as
	/// arguments and returns the interval as a double rather than float nanoseconds.
	/// </summary>
	StandardDriverStatusCode GetTimebaseStateless(short enabledChannelFlags, short etsMode, short etsInterleave, uint timebase, uint nSamples, out double timeInterval, short oversample, out int maxSamples, uint nSegments);
	StandardDriverStatusCode RunBlock(int preTriggerSamples, int postTriggerSamples, uint timebase, short oversample, out int timeIndisposedMs, uint segmentIndex, NativeDriver.ReadyCallback lpReady, IntPtr pParameter);
	StandardDriverStatusCode IsReady(out bool ready);
	StandardDriverStatusCode GetStreamingLatestValues(NativeDriver.StreamingReadyCallback lpReady, IntPtr pParameter);
	StandardDriverStatusCode Stop();
	StandardDriverStatusCode SetNoOfCaptures(uint nCaptures);
	StandardDriverStatusCode PingUnit();
	StandardDriverStatusCode SetSigGenBuiltIn(bool on, NativeDriver.Channel channel, float frequencyHz, float amplitudeV, float offsetV, WaveType waveType);
	/// <summary>
	/// Differs from SetSigGenBuiltIn only in taking a short waveform array instead of a WaveType.
	/// </summary>
	StandardDriverStatusCode SetSigGenArbitrary(bool on, NativeDriver.Channel channel, float frequencyHz, float amplitudeV, float offsetV, short[] waveform);
	StandardDriverStatusCode SetEtsTimeBuffer(long[] buffer, uint bufferLth);
	StandardDriverStatusCode SetTriggerDelay(uint delay);
	StandardDriverStatusCode IsTriggerOrPulseWidthQualifierEnabled(out bool triggerEnabled, out bool pulseWidthQualifierEnabled);
	StandardDriverStatusCode GetNoOfCaptures(out uint nCaptures);
	StandardDriverStatusCode NumStreamingValues(out int numSamples);
	/// <summary>
	/// The only member that is not a call returning a status code.
	/// </summary>
	short Id { get; }
}
