// Stands in for the DrDaq data logger's native driver and the USB unit behind it. The
// environment variable GARRARIO_SCOPE names the simulated unit as "DrDaq/DrDaq"; without it no
// unit is found. Channels are numbered from 1: channels 1 to 3 are sensor inputs (0 to 2.5 V,
// one range), channel 4 the scope input (four ranges). Each channel carries a 50 Hz sine at
// half its full scale, a quarter period after the channel before. Values are signed counts,
// -2047 to 2047 over a range. Four digital outputs (the first two can give PWM) and an RGB LED
// keep what they were last set to; ReadOutputs tells it. Calls return 0 for success.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ScopeDriver
{
    public static class NativeLoggerDriver
    {
        public const int Ok = 0;
        public const int InvalidHandle = 1;
        public const int NotFound = 3;
        public const int InvalidParameter = 13;

        private const short MaxCode = 2047;
        private const int NumChannels = 4;
        private const int NumOutputs = 4;
        private const int NumPwm = 2;
        private static readonly float[] scopeRanges = { 1.25f, 2.5f, 5f, 10f };

        private static readonly Dictionary<short, Logger> units = new Dictionary<short, Logger>();
        private static short nextHandle = 1;

        public static List<string> EnumerateUnits()
        {
            List<string> found = new List<string>();
            if (Environment.GetEnvironmentVariable("GARRARIO_SCOPE") == "DrDaq/DrDaq")
            {
                found.Add("SIMDAQ-0001");
            }
            return found;
        }

        public static int OpenUnit(string serial, out short handle)
        {
            handle = 0;
            if (!EnumerateUnits().Contains(serial)) return NotFound;
            lock (units)
            {
                handle = nextHandle++;
                // A unit opened again keeps its outputs: every handle to one serial shares its state.
                Logger same = null;
                foreach (Logger open in units.Values)
                {
                    if (open.Serial == serial) same = open;
                }
                units[handle] = same ?? new Logger { Serial = serial };
            }
            return Ok;
        }

        private static Logger Get(short handle)
        {
            lock (units)
            {
                Logger unit;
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

        public static int Ping(short handle)
        {
            return Get(handle) == null ? InvalidHandle : Ok;
        }

        /// <summary>
        /// The ranges of a channel as (minimum volts, maximum volts, code).
        /// </summary>
        public static int GetChannelRanges(short handle, short channel, List<float[]> ranges)
        {
            if (Get(handle) == null) return InvalidHandle;
            if (channel < 1 || channel > NumChannels) return InvalidParameter;
            if (channel < NumChannels)
            {
                ranges.Add(new float[] { 0f, 2.5f, 0 });
            }
            else
            {
                for (int code = 0; code < scopeRanges.Length; code++)
                {
                    ranges.Add(new float[] { -scopeRanges[code], scopeRanges[code], code });
                }
            }
            return Ok;
        }

        public static int SetChannel(short handle, short channel, bool enabled, short rangeCode)
        {
            Logger unit = Get(handle);
            if (unit == null) return InvalidHandle;
            if (channel < 1 || channel > NumChannels) return InvalidParameter;
            unit.Enabled[channel - 1] = enabled;
            unit.RangeCode[channel - 1] = channel == NumChannels ? Math.Min(rangeCode, (short)(scopeRanges.Length - 1)) : (short)0;
            return Ok;
        }

        public static int GetSingleValue(short handle, short channel, out short value)
        {
            Logger unit = Get(handle);
            value = unit == null ? (short)0 : unit.Code(channel, unit.Now);
            return unit == null ? InvalidHandle : Ok;
        }

        /// <summary>
        /// Samples the channels every intervalUs for numSamples samples, starting now.
        /// </summary>
        public static int RunBlock(short handle, short[] channels, int numSamples, uint intervalUs)
        {
            Logger unit = Get(handle);
            if (unit == null) return InvalidHandle;
            if (intervalUs == 0 || numSamples < 1) return InvalidParameter;
            unit.Channels = channels;
            unit.NumSamples = numSamples;
            unit.Interval = intervalUs * 1e-6;
            unit.Start = unit.Now;
            unit.Delivered = 0;
            return Ok;
        }

        /// <summary>
        /// A block is ready once its last sample is due.
        /// </summary>
        public static int IsReady(short handle, out bool ready)
        {
            Logger unit = Get(handle);
            ready = unit != null && unit.Now >= unit.Start + (unit.NumSamples - 1) * unit.Interval;
            return unit == null ? InvalidHandle : Ok;
        }

        /// <summary>
        /// The samples of the block, one array per channel given to RunBlock.
        /// </summary>
        public static int GetValues(short handle, out short[][] values)
        {
            values = null;
            Logger unit = Get(handle);
            if (unit == null) return InvalidHandle;
            values = new short[unit.Channels.Length][];
            for (int c = 0; c < values.Length; c++)
            {
                values[c] = new short[unit.NumSamples];
                for (int i = 0; i < unit.NumSamples; i++)
                {
                    values[c][i] = unit.Code(unit.Channels[c], unit.Start + i * unit.Interval);
                }
            }
            return Ok;
        }

        /// <summary>
        /// The samples of a running block that became due since the last call.
        /// </summary>
        public static int GetLatestValues(short handle, out short[][] values)
        {
            values = null;
            Logger unit = Get(handle);
            if (unit == null) return InvalidHandle;
            int due = (int)Math.Min(unit.NumSamples, Math.Floor((unit.Now - unit.Start) / unit.Interval) + 1);
            int count = Math.Max(0, due - unit.Delivered);
            values = new short[unit.Channels.Length][];
            for (int c = 0; c < values.Length; c++)
            {
                values[c] = new short[count];
                for (int i = 0; i < count; i++)
                {
                    values[c][i] = unit.Code(unit.Channels[c], unit.Start + (unit.Delivered + i) * unit.Interval);
                }
            }
            unit.Delivered += count;
            return Ok;
        }

        public static int Stop(short handle)
        {
            Logger unit = Get(handle);
            if (unit == null) return InvalidHandle;
            unit.NumSamples = unit.Delivered;
            return Ok;
        }

        public static int SetDigitalOutput(short handle, short line, bool high)
        {
            Logger unit = Get(handle);
            if (unit == null) return InvalidHandle;
            if (line < 0 || line >= NumOutputs) return InvalidParameter;
            unit.Output[line] = high ? 100 : 0;
            return Ok;
        }

        public static int SetPwm(short handle, short line, int dutyCycle)
        {
            Logger unit = Get(handle);
            if (unit == null) return InvalidHandle;
            if (line < 0 || line >= NumPwm || dutyCycle < 0 || dutyCycle > 100) return InvalidParameter;
            unit.Output[line] = dutyCycle;
            return Ok;
        }

        public static int SetLed(short handle, bool enabled, byte red, byte green, byte blue)
        {
            Logger unit = Get(handle);
            if (unit == null) return InvalidHandle;
            unit.Led = enabled ? (red << 16) | (green << 8) | blue : -1;
            return Ok;
        }

        /// <summary>
        /// Of the unit last opened with that serial number: each output's share of time high in percent (0 or 100 for a plain output), and the LED's
        /// colour as 0xRRGGBB, -1 while it is off.
        /// </summary>
        public static int ReadOutputs(string serial, out int[] outputs, out int led)
        {
            Logger unit = null;
            lock (units)
            {
                short last = 0;
                foreach (KeyValuePair<short, Logger> open in units)
                {
                    if (open.Value.Serial == serial && open.Key > last)
                    {
                        last = open.Key;
                        unit = open.Value;
                    }
                }
            }
            outputs = unit == null ? null : (int[])unit.Output.Clone();
            led = unit == null ? -1 : unit.Led;
            return unit == null ? InvalidHandle : Ok;
        }

        private sealed class Logger
        {
            public readonly int[] Output = new int[NumOutputs];
            public int Led = -1;
            public string Serial;
            private readonly Stopwatch clock = Stopwatch.StartNew();
            public readonly bool[] Enabled = new bool[NumChannels];
            public readonly short[] RangeCode = new short[NumChannels];
            public short[] Channels = new short[0];
            public int NumSamples, Delivered;
            public double Interval = 1e-3, Start;

            public double Now
            {
                get { return clock.Elapsed.TotalSeconds; }
            }

            public short Code(short channel, double t)
            {
                double wave = Math.Sin(2 * Math.PI * (50.0 * t - (channel - 1) / 4.0));
                double code = channel < NumChannels ? MaxCode * (0.5 + 0.25 * wave) : MaxCode * 0.5 * wave;
                return (short)Math.Round(code);
            }
        }
    }
}
