/*
 * Turns the samples of one or more channels into logic levels and lets packet classes read them.
 * LoadSamples fills a level array for each channel using the hysteresis band, and copies channel 0
 * into PacketData. Decode then calls Initialize, CollectPackets and FinishProcessing in that
 * order, and returns a copy of the packets held in BlockingUpdate. While reading, packets query
 * Level, GetFirstChangeInLevel and SamplesPerBit. LoadSamples must run before decoding, because
 * SampleCount and the levels come from it. Dispose empties both arrays, after which SampleCount
 * reads 0.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Velbebex.GarraRio.SerialDecoding
{
    /// <summary>
    /// A protocol decoder: takes the samples of its channels, turns them into logic levels with the
    /// threshold and hysteresis, and collects packets from them into BlockingUpdate.
    /// Channel 0 is the decoded channel, the others come in the order of the settings' OtherChannels.
    /// </summary>
    internal abstract class PacketDecoderBase : IDisposable
    {
        /// <summary>
        /// Pairs a sample index with that sample's value from channel 0; LoadSamples builds one for
        /// each sample.
        /// </summary>
        internal struct Sample
        {
            public int Index;
            public float Value;

            public float GetValue()
            {
                return Value;
            }
        }

        internal class DecoderOptions
        {
            public bool IsDecodingEnabled { get; set; } = true;
            public bool IsTableHidden { get; set; }
        }

        protected List<float> __AvailableDataRates = new List<float>();
        protected Dictionary<int, Sample> __CachedSamples = new Dictionary<int, Sample>();
        protected DecoderSettingsBase DecodingDependant;
        protected List<Sample> PacketData;
        /// <summary>
        /// _channels and _levels run in parallel: _levels[c][i] is the level of _channels[c][i].
        /// Both start empty, so SampleCount and ChannelCount read 0 before loading.
        /// </summary>
        private float[][] _channels = new float[0][];
        private bool[][] _levels = new bool[0][];
        private bool _digital;

        public uint CircularBufferId { get; private set; }
        public DecodeResult BlockingUpdate { get; private set; }
        public float SampleInterval { get; private set; }
        public float ThresholdHigh { get; private set; }
        public float ThresholdLow { get; private set; }

        /// <summary>
        /// Raised when a run has gone through all its samples.
        /// </summary>
        public event EventHandler ProcessingCompleted;

        public float SampleRate
        {
            // For example, an interval of 0.000001 s gives 1,000,000 samples per second; with no
            // interval set the rate is 0 rather than a division by zero.
            get { return SampleInterval > 0 ? 1f / SampleInterval : 0f; }
        }

        public bool IsInitialized
        {
            // This depends only on ColumnProperties being non-null, not on whether Initialize or
            // LoadSamples has run.
            get { return ColumnProperties != null; }
        }

        public DecoderOptions Options { get; } = new DecoderOptions();

        public DecoderSettingsBase Settings
        {
            get { return DecodingDependant; }
        }

        public int SampleCount
        {
            // Only channel 0's length is counted; the other channels are read with the same sample
            // indexes.
            get { return _channels.Length > 0 ? _channels[0].Length : 0; }
        }

        public int ChannelCount
        {
            get { return _channels.Length; }
        }

        /// <summary>
        /// Samples in one bit time of the settings; 0 when the settings give no bit time.
        /// </summary>
        public float SamplesPerBit
        {
            // For example, a BitTiming of 0.000001 with a SampleInterval of 0.0000001 gives 10
            // samples per bit.
            get { return DecodingDependant == null || SampleInterval <= 0 ? 0f : DecodingDependant.BitTiming / SampleInterval; }
        }

        public abstract bool RequiresMultipleChannel { get; }

        public abstract Dictionary<string, GridColumn> ColumnProperties { get; }

        public abstract Dictionary<string, GridColumn> CreateColumnProperties();

        public abstract void CollectPackets();

        public abstract void UpdateSettings(DecoderSettingsBase settings);

        public abstract string GetDataPropertyName(string columnHeaderText);

        public abstract string GetPacketStartTime();

        public abstract string GetPacketEndTime();

        public abstract List<string> GetStatisticColumnHeaders();

        public abstract List<string> GetFrameTypes();

        public abstract bool ShouldBeExcluded(string frameType);

        public abstract IBindingList GetPacketDefinitions(string protocol);

        public abstract float FindClosestBaudRate(float detectedBaudRate);

        public abstract string GetDisplayFormat(string columnDataPropertyName);

        public abstract string ParseProtocolName(string protocolName);

        public virtual string GetPacketTypeName()
        {
            // GetFrameTypes must return at least one entry, otherwise indexing [0] throws.
            return GetFrameTypes()[0];
        }

        /// <summary>The table's row colour: the decoded channel's colour.</summary>
        public System.Drawing.Color Colour
        {
            get { return Settings == null || Settings.GetChannel() == null ? System.Drawing.SystemColors.ControlText : Settings.GetChannel().Colour; }
        }

        /// <summary>Whether a column keeps a filter text.</summary>
        public bool HasSavedFilters()
        {
            if (ColumnProperties != null)
                foreach (GridColumn column in ColumnProperties.Values)
                    if (!string.IsNullOrEmpty(column.GetFilter()))
                        return true;
            return false;
        }

        public DecoderOptions GetDisplaySettings()
        {
            return Options;
        }

        /// <summary>
        /// Takes the samples (volts) of the channels; a level is high above threshold + hysteresis/2,
        /// low below threshold - hysteresis/2, and keeps its state in between.
        /// </summary>
        public void LoadSamples(float[][] channels, float sampleInterval, float threshold, float hysteresis, bool digital)
        {
            _channels = channels;
            _digital = digital;
            SampleInterval = sampleInterval;
            // For example, a threshold of 1.5 with a hysteresis of 0.4 gives high above 1.7 and
            // low below 1.3.
            ThresholdHigh = threshold + hysteresis / 2;
            ThresholdLow = threshold - hysteresis / 2;
            _levels = new bool[channels.Length][];
            for (int c = 0; c < channels.Length; c++)
            {
                float[] values = channels[c];
                bool[] levels = new bool[values.Length];
                // The first sample has no earlier state, so it is compared with the plain
                // threshold: a first value of 1.6 starts high even though it lies inside the band.
                bool level = values.Length > 0 && values[0] > threshold;
                for (int i = 0; i < values.Length; i++)
                {
                    if (values[i] > ThresholdHigh)
                        level = true;
                    else if (values[i] < ThresholdLow)
                        level = false;
                    levels[i] = level;
                }
                _levels[c] = levels;
            }
            PacketData = new List<Sample>(SampleCount);
            for (int i = 0; i < SampleCount; i++)
                PacketData.Add(new Sample { Index = i, Value = _channels[0][i] });
        }

        public virtual bool Initialize(uint circularBufferId, bool doChunking)
        {
            CircularBufferId = circularBufferId;
            // Each call replaces BlockingUpdate, so packets from an earlier run are no longer
            // reachable through it. The digital flag from the last LoadSamples becomes the
            // result's switch state.
            BlockingUpdate = new DecodeResult(_digital);
            return true;
        }

        public virtual void FinishProcessing()
        {
            BlockingUpdate.SetProcessCompleted();
        }

        /// <summary>
        /// One whole run over the loaded samples; returns the packets found.
        /// </summary>
        public List<SerialPacket> Decode(uint circularBufferId)
        {
            // Initialize must come first, because CollectPackets adds packets to the
            // BlockingUpdate it creates. FinishProcessing then marks the run complete, so IsValid
            // is true unless the run was cancelled.
            if (!Initialize(circularBufferId, false))
                return new List<SerialPacket>();
            CollectPackets();
            FinishProcessing();
            return BlockingUpdate.GetPackets();
        }

        protected void ProcessCompleted()
        {
            // The handler is copied to a local so that a subscriber removed between the null check
            // and the call cannot leave it null.
            EventHandler handler = ProcessingCompleted;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public bool Level(int index, int channel)
        {
            // There is no bounds check here: index must lie within 0 to SampleCount - 1, and
            // channel must be below ChannelCount.
            return _levels[channel][index];
        }

        public float Value(int index, int channel)
        {
            return _channels[channel][index];
        }

        public float TimeAt(int index)
        {
            return index * SampleInterval;
        }

        /// <summary>
        /// The first sample after index whose level differs from the level at index, or SampleCount.
        /// </summary>
        public int GetFirstChangeInLevel(int index, int channel)
        {
            // A negative index is clamped to 0. For example, with levels 0,0,1,1, starting from 0
            // gives 2, and starting from 2 gives 4 (SampleCount).
            int count = SampleCount;
            if (index < 0)
                index = 0;
            if (index >= count)
                return count;
            bool level = _levels[channel][index];
            for (int i = index + 1; i < count; i++)
                if (_levels[channel][i] != level)
                    return i;
            return count;
        }

        /// <summary>
        /// Maximum or minimum of the decoded channel's samples from start to end.
        /// </summary>
        public float GetExtreme(int start, int end, bool max)
        {
            // The range is clamped to the data. An empty range, such as start past the last
            // sample, returns 0 instead of a sample value.
            int count = SampleCount;
            start = Math.Max(0, start);
            end = Math.Min(count - 1, end);
            if (start > end)
                return 0f;
            float result = _channels[0][start];
            for (int i = start + 1; i <= end; i++)
                result = max ? Math.Max(result, _channels[0][i]) : Math.Min(result, _channels[0][i]);
            return result;
        }

        public virtual void Dispose()
        {
            // Empty arrays rather than null keep SampleCount and ChannelCount reading 0.
            // BlockingUpdate is left as it is.
            _channels = new float[0][];
            _levels = new bool[0][];
            PacketData = null;
        }
    }
}
