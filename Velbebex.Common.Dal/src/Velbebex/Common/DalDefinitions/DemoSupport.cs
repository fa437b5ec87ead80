/*
 * Simulates a unit by answering the driver calls itself, with no hardware. Settings calls just
 * store values, and every sample is computed from its own time on a stopwatch started at
 * construction. Block capture calls RunBlock, which places the block and reports ready at once,
 * then GetValues, which fills the buffers given earlier to SetDataBuffer. Streaming calls
 * RunStreaming, then repeats GetStreamingLatestValues, and each call hands over the samples due by
 * then. Only channels enabled by SetChannel and given a buffer are filled.
 */
using System;
using System.Diagnostics;
using Velbebex.Common.Dal;

namespace Velbebex.Common.DalDefinitions
{
    /// <summary>
    /// The demo unit: answers the driver calls itself. Channel A carries its signal generator's
    /// output; the other channels a 1 kHz, 1 V sine, each a quarter period later than the one
    /// before. All are computed from the time of each sample.
    /// </summary>
    public class DemoSupport : DeviceHandle
    {
        /// <summary>
        /// Full scale in counts: a signal at plus or minus the channel range maps to plus or minus
        /// 32512, and anything beyond is clamped there.
        /// </summary>
        private const short MaxCounts = 32512;
        /// <summary>
        /// 1,048,576 samples, split evenly between memory segments.
        /// </summary>
        private const int MemorySamples = 1 << 20;
        /// <summary>
        /// Shared by all instances; each new unit takes the next id, starting at 1.
        /// </summary>
        private static short nextId = 1;

        private readonly short id;
        /// <summary>
        /// Time zero for every sample; sample times are seconds since this unit was built.
        /// </summary>
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private readonly int numChannels;
        private readonly float[] rangeVolts;
        private readonly bool[] enabled;
        private readonly Coupling[] couplings;
        /// <summary>
        /// Arrays owned by the caller and registered by SetDataBuffer; GetValues and streaming
        /// write into them in place.
        /// </summary>
        private readonly short[][] buffers;
        private bool siggenOn;
        private float siggenFrequency;
        private float siggenAmplitude;
        private float siggenOffset;
        private WaveType siggenWaveType;
        private short[] siggenWaveform;
        private bool triggerEnabled;
        private uint triggerDelay;
        private int triggerChannel;
        private short triggerThreshold;
        private DriverThresholdDirection triggerDirection;
        private TriggerCondition condition;
        /// <summary>
        /// Set by the latest RunBlock or RunStreaming, so the two modes share it.
        /// </summary>
        private double intervalSeconds;
        /// <summary>
        /// Time of block sample 0; SetEtsTimeBuffer also reads it.
        /// </summary>
        private double blockStart;
        private int blockPreTrigger;
        private bool blockReady;
        private double streamStart;
        /// <summary>
        /// uint.MaxValue when streaming without auto-stop.
        /// </summary>
        private uint streamTotal;
        private uint streamDelivered;
        private bool streaming;
        private uint captures = 1;

        public DemoSupport(string serialNumber)
            : base(new DeviceIdentity(DeviceSeries.Demo, DeviceVariant.Demo, serialNumber))
        {
            id = nextId++;
            numChannels = DeviceRegistry.FindDefinition(DeviceVariant.Demo).Capabilities.CountWithFlagOne();
            rangeVolts = new float[numChannels];
            enabled = new bool[numChannels];
            couplings = new Coupling[numChannels];
            buffers = new short[numChannels][];
            // Ranges start at 5 V, and channels start disabled with no buffer until SetChannel and
            // SetDataBuffer are called.
            for (int ch = 0; ch < numChannels; ch++)
            {
                rangeVolts[ch] = 5f;
            }
        }

        public override short Id
        {
            get { return id; }
        }

        protected override IDevice CreateDevice()
        {
            return new VelbebexSiggenDriver(this);
        }

        private double Now
        {
            get { return clock.Elapsed.TotalSeconds; }
        }

        /// <summary>
        /// The signal of a channel in volts at time t seconds.
        /// </summary>
        private double Volts(int channel, double t)
        {
            double volts;
            if (channel == 0)
            {
                if (!siggenOn)
                {
                    return 0.0;
                }
                // Cycles since time zero; Shape and the arbitrary lookup both wrap it to one
                // period.
                double phase = t * siggenFrequency;
                if (siggenWaveType == WaveType.Arbitrary && siggenWaveform != null && siggenWaveform.Length > 0)
                {
                    phase -= Math.Floor(phase);
                    // Example: at phase 0.3 with a 1000-point waveform, point 300 is read and
                    // scaled so that short.MaxValue gives the full amplitude.
                    volts = siggenAmplitude * siggenWaveform[(int)(phase * siggenWaveform.Length)] / short.MaxValue;
                }
                else
                {
                    // An Arbitrary wave with a null or empty waveform reaches here and plays as a
                    // sine.
                    volts = siggenAmplitude * SignalGenerator.Shape(siggenWaveType, phase);
                }
                // The offset is added for every coupling except Low.
                if (couplings[channel] != Coupling.Low)
                {
                    volts += siggenOffset;
                }
            }
            else
            {
                // Each channel lags by a quarter of the 1 ms period per index: channel 1 is 0.25
                // ms late and channel 2 is 0.5 ms late.
                volts = Math.Sin(2 * Math.PI * (1000.0 * t - channel / 4.0));
            }
            return volts;
        }

        private short Counts(int channel, double t)
        {
            // Example: 1 V on the 5 V range is 0.2 of full scale, 6502.4, rounded to 6502; 6 V
            // gives 39014.4 and is clamped to 32512.
            double counts = Math.Round(Volts(channel, t) / rangeVolts[channel] * MaxCounts);
            return (short)Math.Max(-MaxCounts, Math.Min(MaxCounts, counts));
        }

        protected override StandardDriverStatusCode Close()
        {
            // Closing only ends streaming; settings and buffers stay.
            streaming = false;
            return StandardDriverStatusCode.Ok;
        }

        public override StandardDriverStatusCode SetChannel(NativeDriver.Channel channel, bool enable, Coupling coupling, IFeatureValue.InputRange range)
        {
            // The channel enum is used directly as an array index, so it must be below the channel
            // count.
            int ch = (int)channel;
            enabled[ch] = enable;
            couplings[ch] = coupling;
            rangeVolts[ch] = DeviceRegistry.RangeVolts(range);
            return StandardDriverStatusCode.Ok;
        }

        public override StandardDriverStatusCode SetSimpleTrigger(bool enable, NativeDriver.Channel source, short threshold, DriverThresholdDirection direction, uint delay, short autoTriggerMs)
        {
            triggerEnabled = enable;
            triggerChannel = (int)source;
            triggerThreshold = threshold;
            triggerDirection = direction;
            triggerDelay = delay;
            // Dropping the advanced condition makes RunBlock build one from these simple settings.
            condition = null;
            return StandardDriverStatusCode.Ok;
        }

        public override bool HasAdvancedTrigger
        {
            get { return true; }
        }

        public override StandardDriverStatusCode SetAdvancedTrigger(TriggerCondition trigger)
        {
            triggerEnabled = true;
            // The channel comes from the condition, and any trigger delay set earlier stays in
            // force.
            triggerChannel = trigger.Channel;
            condition = trigger;
            return StandardDriverStatusCode.Ok;
        }

        public override StandardDriverStatusCode SetDataBuffer(NativeDriver.Channel channel, short[] buffer, int bufferLth, ushort segmentIndex)
        {
            // Only the array is kept; its own length, not bufferLth, bounds later writes.
            buffers[(int)channel] = buffer;
            return StandardDriverStatusCode.Ok;
        }

        public override StandardDriverStatusCode MemorySegments(uint nSegments, out int nMaxSamples)
        {
            // Example: 4 segments give 262,144 samples each; 0 segments count as 1.
            nMaxSamples = (int)(MemorySamples / Math.Max(nSegments, 1));
            return StandardDriverStatusCode.Ok;
        }

        /// <summary>
        /// Timebase n samples every 10 * 2^n ns.
        /// </summary>
        public override StandardDriverStatusCode GetTimebase(uint timebase, int noSamples, out float timeIntervalNanoseconds, short oversamples, out int maxSamples, uint segmentIndex)
        {
            // Example: timebase 0 is 10 ns and timebase 3 is 80 ns; timebases above 40 are treated
            // as 40.
            timeIntervalNanoseconds = 10f * (1L << (int)Math.Min(timebase, 40));
            maxSamples = MemorySamples;
            return StandardDriverStatusCode.Ok;
        }

        public override StandardDriverStatusCode GetTimebaseStateless(short enabledChannelFlags, short etsMode, short etsInterleave, uint timebase, uint nSamples, out double timeInterval, short oversample, out int maxSamples, uint nSegments)
        {
            float ns;
            // The result depends only on the timebase, reusing GetTimebase and widening the
            // interval to double.
            StandardDriverStatusCode status = GetTimebase(timebase, (int)nSamples, out ns, oversample, out maxSamples, 0);
            timeInterval = ns;
            return status;
        }

        /// <summary>
        /// The block starts now; with a trigger it is placed so that the first crossing of the
        /// threshold after now falls at sample preTriggerSamples.
        /// </summary>
        public override StandardDriverStatusCode RunBlock(int preTriggerSamples, int postTriggerSamples, uint timebase, short oversample, out int timeIndisposedMs, uint segmentIndex, NativeDriver.ReadyCallback lpReady, IntPtr pParameter)
        {
            float ns;
            int maxSamples;
            GetTimebase(timebase, preTriggerSamples + postTriggerSamples, out ns, oversample, out maxSamples, segmentIndex);
            intervalSeconds = ns * 1e-9;
            blockPreTrigger = preTriggerSamples;
            double start = Now;
            if (triggerEnabled)
            {
                TriggerCondition trigger = condition;
                if (trigger == null)
                {
                    trigger = new TriggerCondition();
                    // Only Rising maps to a rising edge; every other simple direction becomes
                    // falling, with one threshold for both bounds.
                    trigger.Direction = triggerDirection == DriverThresholdDirection.Rising ? TriggerThresholdDirection.Rising : TriggerThresholdDirection.Falling;
                    trigger.Lower = trigger.Upper = triggerThreshold;
                }
                double from = start;
                // Sample n of the search is the trigger channel's counts n intervals after now.
                int i = trigger.Find(delegate(int n) { return Counts(triggerChannel, from + n * intervalSeconds); }, 100000);
                // A result of 0 or less leaves the block starting at now, as if untriggered.
                if (i > 0)
                {
                    start += (i + triggerDelay) * intervalSeconds;
                }
            }
            // Backs up by the pre-trigger samples so the crossing lands at index
            // preTriggerSamples. Example: with a 10 ns interval, a crossing at n = 250, no delay
            // and 100 pre-trigger samples, block sample 0 is at now + 1.5 µs and sample 100 is at
            // now + 2.5 µs.
            blockStart = start - preTriggerSamples * intervalSeconds;
            // Samples are computed on demand, so the block is ready at once and lpReady runs
            // before RunBlock returns.
            blockReady = true;
            // Truncated to whole milliseconds: 1000 samples at 10 ns report 0.
            timeIndisposedMs = (int)((preTriggerSamples + postTriggerSamples) * intervalSeconds * 1000);
            if (lpReady != null)
            {
                lpReady(id, StandardDriverStatusCode.Ok, pParameter);
            }
            return StandardDriverStatusCode.Ok;
        }

        public override StandardDriverStatusCode IsReady(out bool ready)
        {
            // Nothing here clears blockReady, so after the first RunBlock every poll reports
            // ready.
            ready = blockReady;
            return StandardDriverStatusCode.Ok;
        }

        public override StandardDriverStatusCode GetValues(uint startIndex, ref uint noOfSamples, uint downSampleRatio, IFeatureValue.DownSampleRatioMode downSampleRatioMode, ushort segmentIndex, out short overflow)
        {
            overflow = 0;
            uint ratio = Math.Max(downSampleRatio, 1);
            // Every ratio-th raw sample is taken, whatever the mode: 1000 samples at ratio 10 give
            // 100 values, and value i is raw sample startIndex + 10i.
            uint count = noOfSamples / ratio;
            for (int ch = 0; ch < numChannels; ch++)
            {
                short[] buffer = buffers[ch];
                if (buffer == null || !enabled[ch])
                {
                    continue;
                }
                // The count shrinks to the shortest buffer met so far, and the reduced count is
                // returned in noOfSamples.
                count = Math.Min(count, (uint)buffer.Length);
                for (uint i = 0; i < count; i++)
                {
                    buffer[i] = Counts(ch, blockStart + (startIndex + i * ratio) * intervalSeconds);
                    if (Math.Abs(buffer[i]) == MaxCounts)
                    {
                        // Bit ch marks a channel where any value reached the clamp.
                        overflow |= (short)(1 << ch);
                    }
                }
            }
            noOfSamples = count;
            return StandardDriverStatusCode.Ok;
        }

        /// <summary>
        /// The demo unit has no offset adjustment.
        /// </summary>
        public override StandardDriverStatusCode GetAnalogueOffsetRange(Coupling coupling, IFeatureValue.InputRange range, out float minAnalogOffset, out float maxAnalogOffset)
        {
            minAnalogOffset = maxAnalogOffset = 0f;
            return StandardDriverStatusCode.Ok;
        }

        public override StandardDriverStatusCode RunStreaming(ref uint sampleInterval, IFeatureValue.TimeUnits sampleIntervalTimeUnits, uint maxPreTriggerSamples, uint maxPostTriggerSamples, bool autoStop, uint downSampleRatio, IFeatureValue.DownSampleRatioMode downSampleRatioMode, uint overviewBufferSize)
        {
            // Each TimeUnits step below S divides by 1000: 500 in units two steps below S is
            // 500e-6 s.
            intervalSeconds = sampleInterval * Math.Pow(1000, (int)sampleIntervalTimeUnits - (int)IFeatureValue.TimeUnits.S);
            streamStart = Now;
            // Without auto-stop the total is uint.MaxValue, so in practice the stream runs until
            // Stop or Close.
            streamTotal = autoStop ? maxPreTriggerSamples + maxPostTriggerSamples : uint.MaxValue;
            streamDelivered = 0;
            streaming = true;
            return StandardDriverStatusCode.Ok;
        }

        /// <summary>
        /// Hands over the samples that became due since the last call, at the start of the buffers.
        /// </summary>
        public override StandardDriverStatusCode GetStreamingLatestValues(NativeDriver.StreamingReadyCallback lpReady, IntPtr pParameter)
        {
            if (!streaming)
            {
                return StandardDriverStatusCode.Ok;
            }
            // Samples due by now, capped at the total. Example: with a 1 ms interval, 25.7 ms
            // elapsed and 20 delivered, 25.7 are due, so 5 new samples, indices 20..24, are
            // written to buffer positions 0..4.
            double due = Math.Min((Now - streamStart) / intervalSeconds, streamTotal);
            int count = (int)Math.Max(0, Math.Floor(due) - streamDelivered);
            for (int ch = 0; ch < numChannels; ch++)
            {
                if (buffers[ch] != null && enabled[ch])
                {
                    // Limited to the shortest enabled buffer; samples left over stay due and come
                    // with the next call.
                    count = Math.Min(count, buffers[ch].Length);
                }
            }
            for (int ch = 0; ch < numChannels; ch++)
            {
                if (buffers[ch] != null && enabled[ch])
                {
                    for (int i = 0; i < count; i++)
                    {
                        buffers[ch][i] = Counts(ch, streamStart + (streamDelivered + i) * intervalSeconds);
                    }
                }
            }
            streamDelivered += (uint)count;
            bool finished = streamDelivered >= streamTotal;
            if (finished)
            {
                streaming = false;
            }
            // lpReady is called with no null check, so streaming callers must pass one; when not
            // streaming it is not called at all.
            lpReady(id, count, 0, false, 0, false, finished, pParameter);
            return StandardDriverStatusCode.Ok;
        }

        public override StandardDriverStatusCode NumStreamingValues(out int numSamples)
        {
            // The total since RunStreaming, not just the latest batch.
            numSamples = (int)streamDelivered;
            return StandardDriverStatusCode.Ok;
        }

        public override StandardDriverStatusCode Stop()
        {
            streaming = false;
            return StandardDriverStatusCode.Ok;
        }

        public override StandardDriverStatusCode SetNoOfCaptures(uint nCaptures)
        {
            // Stored only so that GetNoOfCaptures can return it.
            captures = nCaptures;
            return StandardDriverStatusCode.Ok;
        }

        public override StandardDriverStatusCode GetNoOfCaptures(out uint nCaptures)
        {
            nCaptures = captures;
            return StandardDriverStatusCode.Ok;
        }

        public override StandardDriverStatusCode PingUnit()
        {
            return StandardDriverStatusCode.Ok;
        }

        public override StandardDriverStatusCode SetSigGenBuiltIn(bool on, NativeDriver.Channel channel, float frequencyHz, float amplitudeV, float offsetV, WaveType waveType)
        {
            // The channel argument is not stored, and the output always appears on channel 0.
            siggenOn = on;
            siggenFrequency = frequencyHz;
            siggenAmplitude = amplitudeV;
            siggenOffset = offsetV;
            siggenWaveType = waveType;
            return StandardDriverStatusCode.Ok;
        }

        public override StandardDriverStatusCode SetSigGenArbitrary(bool on, NativeDriver.Channel channel, float frequencyHz, float amplitudeV, float offsetV, short[] waveform)
        {
            // Stored before delegating, because SetSigGenBuiltIn does not touch the waveform.
            siggenWaveform = waveform;
            return SetSigGenBuiltIn(on, channel, frequencyHz, amplitudeV, offsetV, WaveType.Arbitrary);
        }

        public override StandardDriverStatusCode SetEtsTimeBuffer(long[] buffer, uint bufferLth)
        {
            for (uint i = 0; i < bufferLth && i < buffer.Length; i++)
            {
                // Block sample times in picoseconds since time zero: blockStart 2 s, a 10 ns
                // interval and i = 3 give 2,000,000,030,000.
                buffer[i] = (long)((blockStart + i * intervalSeconds) * 1e12);
            }
            return StandardDriverStatusCode.Ok;
        }

        /// <summary>
        /// Samples between the trigger event and the trigger point.
        /// </summary>
        public override StandardDriverStatusCode SetTriggerDelay(uint delay)
        {
            // Counted in sample intervals and applied at the next triggered RunBlock.
            triggerDelay = delay;
            return StandardDriverStatusCode.Ok;
        }

        public override StandardDriverStatusCode IsTriggerOrPulseWidthQualifierEnabled(out bool enabledTrigger, out bool pulseWidthQualifierEnabled)
        {
            enabledTrigger = triggerEnabled;
            // Only an advanced condition can enable the pulse width qualifier; SetSimpleTrigger
            // clears it.
            pulseWidthQualifierEnabled = condition != null && condition.PulseEnabled;
            return StandardDriverStatusCode.Ok;
        }
    }
}
