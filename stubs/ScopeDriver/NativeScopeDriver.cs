// Stands in for the scope units' native drivers (the ps4000/ps5000/ps6000 driver libraries and
// the USB units behind them). The environment variable GARRARIO_SCOPE names the one simulated
// unit as "series/variant" (e.g. "PS4000/PS4224"); without it no unit is found. The unit's
// channels carry a 1 kHz, 1 V sine, each a quarter period after the one before; channel A carries
// the unit's signal generator instead while that is on. Its two digital ports (channels 0x80 and
// 0x81, read by a mixed-signal variant such as PS4224MSO) carry the low and high byte of a 16-bit
// binary counter counting at 100 kHz, so input n is a square wave of 50 kHz / 2^n. Its probe light keeps what it was last set
// to (ProbeLight tells it). Calls return 0 for success.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ScopeDriver
{
    public static class NativeScopeDriver
    {
        public const int Ok = 0;
        public const int InvalidHandle = 1;
        public const int NotFound = 3;
        public const int InvalidParameter = 13;

        private const short MaxCounts = 32512;
        private const int NumChannels = 4;
        private const int MemorySamples = 1 << 24;
        private const int DigitalPort0 = 0x80;
        private const int NumPorts = 2;
        private const double CounterHz = 100000;

        private static readonly Dictionary<short, Unit> units = new Dictionary<short, Unit>();
        private static short nextHandle = 1;

        private static string[] Setting()
        {
            string setting = Environment.GetEnvironmentVariable("GARRARIO_SCOPE");
            return string.IsNullOrEmpty(setting) ? null : setting.Split('/');
        }

        /// <summary>
        /// The variant and serial number of each unit of the series: the one the setting names.
        /// </summary>
        public static List<string[]> EnumerateUnits(string series)
        {
            List<string[]> found = new List<string[]>();
            string[] setting = Setting();
            if (setting != null && setting.Length == 2 && setting[0] == series)
            {
                found.Add(new[] { setting[1], "SIM" + series.Substring(2) + "-0001" });
            }
            return found;
        }

        public static int OpenUnit(string series, string serial, out short handle)
        {
            handle = 0;
            foreach (string[] unit in EnumerateUnits(series))
            {
                if (unit[1] == serial)
                {
                    lock (units)
                    {
                        handle = nextHandle++;
                        units[handle] = new Unit { Serial = serial };
                    }
                    return Ok;
                }
            }
            return NotFound;
        }

        private static Unit Get(short handle)
        {
            lock (units)
            {
                Unit unit;
                units.TryGetValue(handle, out unit);
                return unit;
            }
        }

        public static int CloseUnit(short handle)
        {
            lock (units)
            {
                return units.Remove(handle) ? Ok : InvalidHandle;
            }
        }

        public static int PingUnit(short handle)
        {
            return Get(handle) == null ? InvalidHandle : Ok;
        }

        public static int SetChannel(short handle, int channel, bool enabled, bool acCoupled, float rangeVolts)
        {
            Unit unit = Get(handle);
            if (unit == null) return InvalidHandle;
            if (channel < 0 || channel >= NumChannels || rangeVolts <= 0) return InvalidParameter;
            unit.Enabled[channel] = enabled;
            unit.AcCoupled[channel] = acCoupled;
            unit.RangeVolts[channel] = rangeVolts;
            return Ok;
        }

        public static int GetAnalogueOffsetRange(short handle, float rangeVolts, out float minOffset, out float maxOffset)
        {
            maxOffset = rangeVolts <= 0.2f ? 0.25f : rangeVolts <= 2f ? 2.5f : 20f;
            minOffset = -maxOffset;
            return Get(handle) == null ? InvalidHandle : Ok;
        }

        public static int SetSimpleTrigger(short handle, bool enabled, int channel, short threshold, bool rising, uint delay, short autoTriggerMs)
        {
            Unit unit = Get(handle);
            if (unit == null) return InvalidHandle;
            unit.TriggerEnabled = enabled;
            unit.TriggerChannel = channel;
            unit.Threshold = threshold;
            unit.Rising = rising;
            unit.TriggerDelay = delay;
            unit.Condition = null;
            return Ok;
        }

        /// <summary>
        /// An advanced trigger: find gives the first sample (from 1) at which the condition fires
        /// on the given counts (by channel and sample), or -1.
        /// </summary>
        public static int SetConditionTrigger(short handle, int channel, Func<Func<int, int, short>, int, int> find)
        {
            Unit unit = Get(handle);
            if (unit == null) return InvalidHandle;
            unit.TriggerEnabled = true;
            unit.TriggerChannel = channel;
            unit.Condition = find;
            return Ok;
        }

        public static int IsTriggerEnabled(short handle, out bool enabled)
        {
            Unit unit = Get(handle);
            enabled = unit != null && unit.TriggerEnabled;
            return unit == null ? InvalidHandle : Ok;
        }

        public static int SetTriggerDelay(short handle, uint delay)
        {
            Unit unit = Get(handle);
            if (unit == null) return InvalidHandle;
            unit.TriggerDelay = delay;
            return Ok;
        }

        public static int SetDataBuffer(short handle, int channel, short[] buffer)
        {
            Unit unit = Get(handle);
            if (unit == null) return InvalidHandle;
            unit.Buffers[channel >= DigitalPort0 ? NumChannels + channel - DigitalPort0 : channel] = buffer;
            return Ok;
        }

        /// <summary>
        /// Timebase n samples every 2^n ns up to 4, then every 8 ns * (n - 2).
        /// </summary>
        public static int GetTimebase(short handle, uint timebase, out float intervalNs, out int maxSamples, uint segments)
        {
            intervalNs = timebase < 5 ? (float)(1 << (int)timebase) : 8f * (timebase - 2);
            maxSamples = MemorySamples / (int)Math.Max(segments, 1);
            return Get(handle) == null ? InvalidHandle : Ok;
        }

        public static int MemorySegments(short handle, uint segments, out int maxSamples)
        {
            maxSamples = MemorySamples / (int)Math.Max(segments, 1);
            Unit unit = Get(handle);
            if (unit == null) return InvalidHandle;
            unit.Segments = segments;
            return Ok;
        }

        public static int SetNoOfCaptures(short handle, uint captures)
        {
            Unit unit = Get(handle);
            if (unit == null) return InvalidHandle;
            if (captures > unit.Segments) return InvalidParameter;
            unit.Captures = captures;
            return Ok;
        }

        public static int GetNoOfCaptures(short handle, out uint captures)
        {
            Unit unit = Get(handle);
            captures = unit == null ? 0 : unit.Captures;
            return unit == null ? InvalidHandle : Ok;
        }

        public static int SetSigGen(short handle, bool on, float frequency, float amplitude, float offset, int waveType, short[] waveform)
        {
            Unit unit = Get(handle);
            if (unit == null) return InvalidHandle;
            unit.SiggenOn = on;
            unit.SiggenFrequency = frequency;
            unit.SiggenAmplitude = amplitude;
            unit.SiggenOffset = offset;
            unit.SiggenWave = waveType;
            unit.SiggenWaveform = waveform;
            return Ok;
        }

        /// <summary>
        /// The block starts now, placed so that the first threshold crossing (when the trigger is
        /// on) falls at preTrigger samples, plus the trigger delay.
        /// </summary>
        public static int RunBlock(short handle, int preTrigger, int postTrigger, uint timebase)
        {
            Unit unit = Get(handle);
            if (unit == null) return InvalidHandle;
            float ns;
            int max;
            GetTimebase(handle, timebase, out ns, out max, unit.Segments);
            if (preTrigger + postTrigger > max) return InvalidParameter;
            unit.Interval = ns * 1e-9;
            double start = unit.Now;
            if (unit.TriggerEnabled && unit.Condition != null)
            {
                double from = start;
                int i = unit.Condition(delegate(int channel, int n) { return unit.Counts(channel, from + n * unit.Interval); }, 100000);
                if (i > 0)
                {
                    start += (i + unit.TriggerDelay) * unit.Interval;
                }
            }
            else if (unit.TriggerEnabled)
            {
                for (int i = 1; i < 100000; i++)
                {
                    short previous = unit.Counts(unit.TriggerChannel, start + (i - 1) * unit.Interval);
                    short current = unit.Counts(unit.TriggerChannel, start + i * unit.Interval);
                    if (unit.Rising ? previous < unit.Threshold && current >= unit.Threshold : previous > unit.Threshold && current <= unit.Threshold)
                    {
                        start += (i + unit.TriggerDelay) * unit.Interval;
                        break;
                    }
                }
            }
            unit.BlockStart = start - preTrigger * unit.Interval;
            // Ready is set as soon as RunBlock returns, whereas a real unit finishes its block
            // capture later, so there IsReady can report false until the capture completes.
            unit.Ready = true;
            return Ok;
        }

        public static int IsReady(short handle, out bool ready)
        {
            Unit unit = Get(handle);
            ready = unit != null && unit.Ready;
            return unit == null ? InvalidHandle : Ok;
        }

        /// <summary>
        /// Fills the buffers with one value per ratio samples from start; average mode averages
        /// each group, the others take its first sample. A port's buffer takes the first sample of
        /// each group.
        /// </summary>
        public static int GetValues(short handle, uint start, ref uint samples, uint ratio, bool average, out short overflow)
        {
            overflow = 0;
            Unit unit = Get(handle);
            if (unit == null) return InvalidHandle;
            ratio = Math.Max(ratio, 1);
            uint count = samples / ratio;
            for (int ch = 0; ch < NumChannels; ch++)
            {
                short[] buffer = unit.Buffers[ch];
                if (buffer == null || !unit.Enabled[ch]) continue;
                count = Math.Min(count, (uint)buffer.Length);
                for (uint i = 0; i < count; i++)
                {
                    int sum = 0;
                    uint taken = average ? ratio : 1;
                    for (uint k = 0; k < taken; k++)
                    {
                        sum += unit.Counts(ch, unit.BlockStart + (start + i * ratio + k) * unit.Interval);
                    }
                    buffer[i] = (short)(sum / (int)taken);
                    if (Math.Abs(buffer[i]) == MaxCounts) overflow |= (short)(1 << ch);
                }
            }
            for (int port = 0; port < NumPorts; port++)
            {
                short[] buffer = unit.Buffers[NumChannels + port];
                if (buffer == null) continue;
                count = Math.Min(count, (uint)buffer.Length);
                for (uint i = 0; i < count; i++)
                {
                    buffer[i] = unit.Counts(DigitalPort0 + port, unit.BlockStart + (start + i * ratio) * unit.Interval);
                }
            }
            samples = count;
            return Ok;
        }

        public static int RunStreaming(short handle, double intervalSeconds, uint total, bool autoStop)
        {
            Unit unit = Get(handle);
            if (unit == null) return InvalidHandle;
            if (intervalSeconds <= 0) return InvalidParameter;
            unit.Interval = intervalSeconds;
            unit.StreamStart = unit.Now;
            unit.StreamTotal = autoStop ? total : uint.MaxValue;
            unit.StreamDelivered = 0;
            unit.Streaming = true;
            return Ok;
        }

        /// <summary>
        /// Writes the samples that became due since the last call at the start of the buffers.
        /// </summary>
        public static int GetStreamingLatestValues(short handle, out int count, out bool autoStopped)
        {
            count = 0;
            autoStopped = false;
            Unit unit = Get(handle);
            if (unit == null) return InvalidHandle;
            if (!unit.Streaming) return Ok;
            double due = Math.Min((unit.Now - unit.StreamStart) / unit.Interval, unit.StreamTotal);
            count = (int)Math.Max(0, Math.Floor(due) - unit.StreamDelivered);
            for (int ch = 0; ch < NumChannels; ch++)
            {
                if (unit.Buffers[ch] != null && unit.Enabled[ch]) count = Math.Min(count, unit.Buffers[ch].Length);
            }
            for (int ch = 0; ch < NumChannels; ch++)
            {
                if (unit.Buffers[ch] == null || !unit.Enabled[ch]) continue;
                for (int i = 0; i < count; i++)
                {
                    unit.Buffers[ch][i] = unit.Counts(ch, unit.StreamStart + (unit.StreamDelivered + i) * unit.Interval);
                }
            }
            unit.StreamDelivered += (uint)count;
            autoStopped = unit.StreamDelivered >= unit.StreamTotal;
            unit.Streaming = !autoStopped;
            return Ok;
        }

        public static int NumStreamingValues(short handle, out int count)
        {
            Unit unit = Get(handle);
            count = unit == null ? 0 : (int)unit.StreamDelivered;
            return unit == null ? InvalidHandle : Ok;
        }

        public static int Stop(short handle)
        {
            Unit unit = Get(handle);
            if (unit == null) return InvalidHandle;
            unit.Streaming = false;
            return Ok;
        }

        public static int SetProbeLight(short handle, bool on)
        {
            Unit unit = Get(handle);
            if (unit == null) return InvalidHandle;
            unit.ProbeLight = on;
            return Ok;
        }

        /// <summary>
        /// The probe light of an open unit.
        /// </summary>
        public static bool ProbeLight(short handle)
        {
            Unit unit = Get(handle);
            return unit != null && unit.ProbeLight;
        }

        private sealed class Unit
        {
            public bool ProbeLight;
            public string Serial;
            private readonly Stopwatch clock = Stopwatch.StartNew();
            public readonly bool[] Enabled = new bool[NumChannels];
            public readonly bool[] AcCoupled = new bool[NumChannels];
            public readonly float[] RangeVolts = { 5f, 5f, 5f, 5f };
            public readonly short[][] Buffers = new short[NumChannels + NumPorts][];
            public bool TriggerEnabled, Rising, Ready, Streaming, SiggenOn;
            public Func<Func<int, int, short>, int, int> Condition;
            public int TriggerChannel, SiggenWave;
            public short Threshold;
            public uint TriggerDelay, Segments = 1, Captures = 1, StreamTotal, StreamDelivered;
            public double Interval = 1e-6, BlockStart, StreamStart;
            public float SiggenFrequency, SiggenAmplitude, SiggenOffset;
            public short[] SiggenWaveform;

            public double Now
            {
                get { return clock.Elapsed.TotalSeconds; }
            }

            /// <summary>
            /// Wave types: 0 sine, 1 square, 2 triangle, 3 ramp up, 4 ramp down, 5 DC, 6 arbitrary.
            /// </summary>
            private double Volts(int channel, double t)
            {
                if (channel != 0 || !SiggenOn)
                {
                    return Math.Sin(2 * Math.PI * (1000.0 * t - channel / 4.0));
                }
                double phase = t * SiggenFrequency;
                phase -= Math.Floor(phase);
                double shape;
                switch (SiggenWave)
                {
                    case 1: shape = phase < 0.5 ? 1 : -1; break;
                    case 2: shape = phase < 0.5 ? 4 * phase - 1 : 3 - 4 * phase; break;
                    case 3: shape = 2 * phase - 1; break;
                    case 4: shape = 1 - 2 * phase; break;
                    case 5: shape = 0; break;
                    case 6: shape = SiggenWaveform == null || SiggenWaveform.Length == 0 ? 0 : SiggenWaveform[(int)(phase * SiggenWaveform.Length)] / 32767.0; break;
                    default: shape = Math.Sin(2 * Math.PI * phase); break;
                }
                return SiggenAmplitude * shape + (AcCoupled[0] ? 0 : SiggenOffset);
            }

            /// <summary>
            /// A channel's ADC counts at t; a port's byte of the counter at t.
            /// </summary>
            public short Counts(int channel, double t)
            {
                if (channel >= DigitalPort0)
                {
                    return (short)((long)Math.Floor(t * CounterHz) >> 8 * (channel - DigitalPort0) & 0xFF);
                }
                double counts = Math.Round(Volts(channel, t) / RangeVolts[channel] * MaxCounts);
                return (short)Math.Max(-MaxCounts, Math.Min(MaxCounts, counts));
            }
        }
    }
}
