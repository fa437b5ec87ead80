/*
 * Adapts the native scope driver's integer-status API to the DeviceHandle contract the series
 * drivers call. CreateDevice opens the unit by series name and serial number and keeps the handle;
 * only then does it ask the subclass, through CreateDriver, for its series driver. The subclasses
 * differ only in which driver they build. Each override casts the native status to
 * StandardDriverStatusCode through S, so failures come back as codes rather than exceptions.
 * Several DeviceHandle parameters, such as buffer lengths, segment indices and oversample, are not
 * forwarded to the native calls.
 */
using System;
using ScopeDriver;
using Velbebex.Common.Dal;

namespace Velbebex.Common.DalDefinitions
{
    /// <summary>
    /// Handle of a USB unit: each call goes to the unit's native driver.
    /// </summary>
    public abstract class NativeScopeHandle : DeviceHandle
    {
        /// <summary>
        /// Set by OpenUnit in CreateDevice and exposed as Id; zero until the unit is opened.
        /// </summary>
        private short handle;

        protected NativeScopeHandle(DeviceIdentity identity) : base(identity)
        {
        }

        public override short Id
        {
            get { return handle; }
        }

        public override bool HasBuiltInSiggen
        {
            // Looks up the variant's definition in DeviceRegistry on every read; true when it
            // lists at least one signal generator.
            get { return DeviceRegistry.FindDefinition(Identity.Variant).NumSiggens > 0; }
        }

        /// <summary>
        /// Opens the unit, then creates its driver.
        /// </summary>
        protected override IDevice CreateDevice()
        {
            // The series enum is passed by its name, so renaming a DeviceIdentity.Series member
            // changes what the native driver receives.
            if (NativeScopeDriver.OpenUnit(Identity.Series.ToString(), Identity.SerialNumber, out handle) != NativeScopeDriver.Ok)
            {
                throw new InvalidOperationException("Cannot open " + Identity);
            }
            // The driver is built only after the open succeeded, so it can use the handle straight
            // away.
            return CreateDriver();
        }

        protected abstract IDevice CreateDriver();

        public override bool HasProbeLight
        {
            get { return true; }
        }

        public override StandardDriverStatusCode SetProbeLight(bool on)
        {
            return S(NativeScopeDriver.SetProbeLight(handle, on));
        }

        /// <summary>
        /// A plain numeric cast: it relies on native status values and StandardDriverStatusCode
        /// members sharing the same numbers.
        /// </summary>
        private static StandardDriverStatusCode S(int status)
        {
            return (StandardDriverStatusCode)status;
        }

        protected override StandardDriverStatusCode Close()
        {
            return S(NativeScopeDriver.CloseUnit(handle));
        }

        public override StandardDriverStatusCode SetChannel(NativeDriver.Channel channel, bool enabled, Coupling coupling, IFeatureValue.InputRange range)
        {
            // Coupling becomes a bool that is true only for Coupling.Low, and the range enum is
            // converted to volts by DeviceRegistry.RangeVolts.
            return S(NativeScopeDriver.SetChannel(handle, (int)channel, enabled, coupling == Coupling.Low, DeviceRegistry.RangeVolts(range)));
        }

        public override StandardDriverStatusCode GetAnalogueOffsetRange(Coupling coupling, IFeatureValue.InputRange range, out float minAnalogOffset, out float maxAnalogOffset)
        {
            return S(NativeScopeDriver.GetAnalogueOffsetRange(handle, DeviceRegistry.RangeVolts(range), out minAnalogOffset, out maxAnalogOffset));
        }

        public override StandardDriverStatusCode SetSimpleTrigger(bool enabled, NativeDriver.Channel source, short threshold, DriverThresholdDirection direction, uint delay, short autoTriggerMs)
        {
            // The direction becomes a bool that is true only for Rising; every other
            // DriverThresholdDirection is sent as false.
            return S(NativeScopeDriver.SetSimpleTrigger(handle, enabled, (int)source, threshold, direction == DriverThresholdDirection.Rising, delay, autoTriggerMs));
        }

        public override bool HasAdvancedTrigger
        {
            get { return true; }
        }

        public override StandardDriverStatusCode SetAdvancedTrigger(TriggerCondition condition)
        {
            // The condition is reduced to its Channel and Find values; nothing else in it reaches
            // the driver.
            return S(NativeScopeDriver.SetConditionTrigger(handle, condition.Channel, condition.Find));
        }

        public override StandardDriverStatusCode SetDataBuffer(NativeDriver.Channel channel, short[] buffer, int bufferLth, ushort segmentIndex)
        {
            // The driver gets the array itself; bufferLth and segmentIndex are not passed.
            return S(NativeScopeDriver.SetDataBuffer(handle, (int)channel, buffer));
        }

        public override StandardDriverStatusCode GetValues(uint startIndex, ref uint noOfSamples, uint downSampleRatio, IFeatureValue.DownSampleRatioMode downSampleRatioMode, ushort segmentIndex, out short overflow)
        {
            // The mode becomes a bool that is true only for Average, so Aggregate and Decimate
            // reach the driver the same way as None. segmentIndex is not passed.
            return S(NativeScopeDriver.GetValues(handle, startIndex, ref noOfSamples, downSampleRatio, downSampleRatioMode == IFeatureValue.DownSampleRatioMode.Average, out overflow));
        }

        public override StandardDriverStatusCode RunStreaming(ref uint sampleInterval, IFeatureValue.TimeUnits sampleIntervalTimeUnits, uint maxPreTriggerSamples, uint maxPostTriggerSamples, bool autoStop, uint downSampleRatio, IFeatureValue.DownSampleRatioMode downSampleRatioMode, uint overviewBufferSize)
        {
            // Converts to seconds. With Fs=0 up to S=5, Us gives 1000^(3-5) = 1e-6, so a
            // sampleInterval of 10 becomes 1e-5 s. The ref value itself is left unchanged.
            double seconds = sampleInterval * Math.Pow(1000, (int)sampleIntervalTimeUnits - (int)IFeatureValue.TimeUnits.S);
            // Pre- and post-trigger counts are summed into one sample total. The down-sample
            // settings and overviewBufferSize are not sent.
            return S(NativeScopeDriver.RunStreaming(handle, seconds, maxPreTriggerSamples + maxPostTriggerSamples, autoStop));
        }

        public override StandardDriverStatusCode MemorySegments(uint nSegments, out int nMaxSamples)
        {
            return S(NativeScopeDriver.MemorySegments(handle, nSegments, out nMaxSamples));
        }

        public override StandardDriverStatusCode GetTimebase(uint timebase, int noSamples, out float timeIntervalNanoseconds, short oversamples, out int maxSamples, uint segmentIndex)
        {
            // Always queries a single segment; noSamples, oversamples and segmentIndex are not
            // passed.
            return S(NativeScopeDriver.GetTimebase(handle, timebase, out timeIntervalNanoseconds, out maxSamples, 1));
        }

        public override StandardDriverStatusCode GetTimebaseStateless(short enabledChannelFlags, short etsMode, short etsInterleave, uint timebase, uint nSamples, out double timeInterval, short oversample, out int maxSamples, uint nSegments)
        {
            float ns;
            // Unlike GetTimebase, this overload forwards nSegments. The float interval is widened
            // to double afterwards.
            StandardDriverStatusCode status = S(NativeScopeDriver.GetTimebase(handle, timebase, out ns, out maxSamples, nSegments));
            timeInterval = ns;
            return status;
        }

        public override StandardDriverStatusCode RunBlock(int preTriggerSamples, int postTriggerSamples, uint timebase, short oversample, out int timeIndisposedMs, uint segmentIndex, NativeDriver.ReadyCallback lpReady, IntPtr pParameter)
        {
            StandardDriverStatusCode status = S(NativeScopeDriver.RunBlock(handle, preTriggerSamples, postTriggerSamples, timebase));
            float ns;
            int maxSamples;
            NativeScopeDriver.GetTimebase(handle, timebase, out ns, out maxSamples, 1);
            // Estimates the capture time from the interval just queried. For example, 1000 + 9000
            // samples at 100 ns gives 1,000,000 ns × 1e-6 = 1 ms; the cast truncates any fraction.
            timeIndisposedMs = (int)((preTriggerSamples + postTriggerSamples) * ns * 1e-6);
            if (lpReady != null)
            {
                // The callback runs on the calling thread before RunBlock returns, and it receives
                // the status of the start call.
                lpReady(handle, status, pParameter);
            }
            return status;
        }

        public override StandardDriverStatusCode IsReady(out bool ready)
        {
            return S(NativeScopeDriver.IsReady(handle, out ready));
        }

        public override StandardDriverStatusCode GetStreamingLatestValues(NativeDriver.StreamingReadyCallback lpReady, IntPtr pParameter)
        {
            int count;
            bool autoStopped;
            StandardDriverStatusCode status = S(NativeScopeDriver.GetStreamingLatestValues(handle, out count, out autoStopped));
            if (status == StandardDriverStatusCode.Ok)
            {
                // Called only on Ok. The count and the auto-stop flag come from the driver; the
                // other callback arguments are fixed at zero or false.
                lpReady(handle, count, 0, false, 0, false, autoStopped, pParameter);
            }
            return status;
        }

        public override StandardDriverStatusCode Stop()
        {
            return S(NativeScopeDriver.Stop(handle));
        }

        public override StandardDriverStatusCode SetNoOfCaptures(uint nCaptures)
        {
            return S(NativeScopeDriver.SetNoOfCaptures(handle, nCaptures));
        }

        public override StandardDriverStatusCode PingUnit()
        {
            return S(NativeScopeDriver.PingUnit(handle));
        }

        public override StandardDriverStatusCode SetSigGenBuiltIn(bool on, NativeDriver.Channel channel, float frequencyHz, float amplitudeV, float offsetV, WaveType waveType)
        {
            // The wave type is sent as its integer value with no waveform; the channel argument is
            // not passed.
            return S(NativeScopeDriver.SetSigGen(handle, on, frequencyHz, amplitudeV, offsetV, (int)waveType, null));
        }

        public override StandardDriverStatusCode SetSigGenArbitrary(bool on, NativeDriver.Channel channel, float frequencyHz, float amplitudeV, float offsetV, short[] waveform)
        {
            // Uses WaveType.Arbitrary's code together with the caller's sample array.
            return S(NativeScopeDriver.SetSigGen(handle, on, frequencyHz, amplitudeV, offsetV, (int)WaveType.Arbitrary, waveform));
        }

        /// <summary>
        /// The units sample in real time only: there are no ETS times to give.
        /// </summary>
        public override StandardDriverStatusCode SetEtsTimeBuffer(long[] buffer, uint bufferLth)
        {
            // Returns InvalidParameter without calling the driver.
            return (StandardDriverStatusCode)NativeScopeDriver.InvalidParameter;
        }

        public override StandardDriverStatusCode SetTriggerDelay(uint delay)
        {
            return S(NativeScopeDriver.SetTriggerDelay(handle, delay));
        }

        public override StandardDriverStatusCode IsTriggerOrPulseWidthQualifierEnabled(out bool triggerEnabled, out bool pulseWidthQualifierEnabled)
        {
            // Always reported as false; only the trigger state is read from the driver.
            pulseWidthQualifierEnabled = false;
            return S(NativeScopeDriver.IsTriggerEnabled(handle, out triggerEnabled));
        }

        public override StandardDriverStatusCode GetNoOfCaptures(out uint nCaptures)
        {
            return S(NativeScopeDriver.GetNoOfCaptures(handle, out nCaptures));
        }

        public override StandardDriverStatusCode NumStreamingValues(out int numSamples)
        {
            return S(NativeScopeDriver.NumStreamingValues(handle, out numSamples));
        }
    }

    /// <summary>
    /// Scope handle whose series driver is VelbebexStreamDriver.
    /// </summary>
    public class DriverHandle : NativeScopeHandle
    {
        public DriverHandle(DeviceIdentity identity) : base(identity)
        {
        }

        protected override IDevice CreateDriver()
        {
            return new VelbebexStreamDriver(this);
        }
    }

    /// <summary>
    /// Scope handle whose series driver is FourThousandSeriesDriver.
    /// </summary>
    public class Ps4000Support : NativeScopeHandle
    {
        public Ps4000Support(DeviceIdentity identity) : base(identity)
        {
        }

        protected override IDevice CreateDriver()
        {
            return new FourThousandSeriesDriver(this);
        }
    }

    /// <summary>
    /// Scope handle whose series driver is FiveThousandSeriesDriver.
    /// </summary>
    public class Ps5000Support : NativeScopeHandle
    {
        public Ps5000Support(DeviceIdentity identity) : base(identity)
        {
        }

        protected override IDevice CreateDriver()
        {
            return new FiveThousandSeriesDriver(this);
        }
    }

    /// <summary>
    /// Scope handle whose series driver is DefaultSeriesDriver.
    /// </summary>
    public class Ps6000Support : NativeScopeHandle
    {
        public Ps6000Support(DeviceIdentity identity) : base(identity)
        {
        }

        protected override IDevice CreateDriver()
        {
            return new DefaultSeriesDriver(this);
        }
    }
}
