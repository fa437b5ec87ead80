/*
 * Drives a data logger through DeviceHandle3. RegisterFeatures declares the settings a model may
 * choose, and ConfigureChannels and ConfigureDevice send them. RunCapture starts a block and polls
 * until it is ready. CollectData or ProgressiveStreamer then copy the readings into scope
 * channels. Every handle call runs inside the DeviceHandle3.GetLock() lock, held for that one call
 * only, so polling loops release it between checks. TranslateToDeviceChannel and
 * TranslateToGarraRioChannel convert between device and scope channel numbers.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Velbebex.Common.Dal;
using Velbebex.Common.Dal.Settings;
using Velbebex.Common.DalDefinitions;

abstract partial class ChannelDriverBase {

    DeviceHandle3 handle;

    /// <summary>
    /// The features of a logger: sample count, channels with their ranges, and a level trigger.
    /// </summary>
    void RegisterFeatures() {
        // The definition comes from the handle's model variant, so handle must be set before this
        // runs.
        DeviceRegistry.Definition definition = DeviceRegistry.FindDefinition ( handle.Model.Variant );
        capabilities = definition.Capabilities;
        featureRegistry.Register<int> ( 3, 0, delegate { return new ValueRange<int> ( 2, MaxBlockSamples ); }, new ComparableValueRule<int> ( new NumSamplesFeature () ) );
        featureRegistry.Register<bool> ( 10, 0, delegate { return new List<bool> { false, true }; }, new DefaultValueRule<bool> ( new ProgressiveBlockModeFeature () ) );
        for ( int ch = 0; ch < limits.ChannelCount; ch++ ) {
            // Asks for the range list with no model, through RangeQuery. Its last entry becomes
            // the channel's default, so the list must not be empty.
            List<ChannelConfig> ranges = GetInputRanges ( null, new RangeQuery ( FeatureId.a ( 14, ch ) ) );
            defaults.SetValue ( 14, ch, ranges[ranges.Count - 1] );
            featureRegistry.Register<bool> ( DeviceBase.ChannelEnabledFeature, ch, delegate { return new List<bool> { false, true }; }, new DefaultValueRule<bool> ( new ChannelEnabledFeature (), true ) );
            featureRegistry.Register<ChannelConfig> ( 14, ch, GetInputRanges, new DefaultValueRule<ChannelConfig> ( new RangeInputFeature () ) );
            featureRegistry.Register<Coupling> ( 17, ch, delegate { return new List<Coupling> { Coupling.Dc1MOhm }; }, new DefaultValueRule<Coupling> ( new CouplingFeature (), Coupling.Dc1MOhm ) );
            featureRegistry.Register<TriggerThresholdMode> ( 35, ch, delegate { return new List<TriggerThresholdMode> { TriggerThresholdMode.Level }; }, new DefaultValueRule<TriggerThresholdMode> ( new ThresholdModeFeature () ) );
            featureRegistry.Register<TriggerThresholdDirection> ( 40, ch, delegate { return new List<TriggerThresholdDirection> { TriggerThresholdDirection.Rising, TriggerThresholdDirection.Falling }; }, new DefaultValueRule<TriggerThresholdDirection> ( new ThresholdDirectionFeature () ) );
        }
        // Offers only single channels 0 to ChannelCount − 1 as trigger sources, rebuilt on every
        // query.
        featureRegistry.Register<TriggerSource> ( 21, 0, delegate {
            List<TriggerSource> sources = new List<TriggerSource> ();
            for ( int ch = 0; ch < limits.ChannelCount; ch++ ) {
                sources.Add ( new TriggerSource ( ch ) );
            }
            return sources;
        }, new DefaultValueRule<TriggerSource> ( new TriggerSourceFeature () ) );
        featureRegistry.Register<TriggerMode> ( 25, 0, GetTriggerModes, new DefaultValueRule<TriggerMode> ( new TriggerModeFeature () ) );
        // The pre-trigger share is a percentage from 0 to 100.
        featureRegistry.Register<float> ( 26, 0, delegate { return new ValueRange<float> ( 0f, 100f ); }, new ComparableValueRule<float> ( new PreTriggerFeature () ) );
    }

    /// <summary>
    /// Lets the range list be read before the model exists.
    /// </summary>
    sealed class RangeQuery : ListFeature<ChannelConfig> {
        public RangeQuery( FeatureId id ) : base ( id, null, null ) {
        }
    }

    Dictionary<ChannelConfig, short> ReadChannelRanges( short channel ) {
        return handle.GetChannelRanges ( channel );
    }

    float ReadChannelValue( IChannelConfig channelConfig, short channel ) {
        short value = handle.GetSingleValue ( channel );
        return VoltageConverterFactory.CreateConverter ( channelConfig, false ).ToVolts ( value );
    }

    void ConfigureChannels( IDeviceModel deviceModel ) {
        for ( int ch = 0; ch < limits.ChannelCount; ch++ ) {
            IChannelConfig channelConfig = deviceModel.ChannelConfig ( ch );
            short deviceChannel = TranslateToDeviceChannel ( ch );
            // Reads each device channel's range table from the unit once and reuses it in later
            // configurations.
            if ( !channelRanges.ContainsKey ( deviceChannel ) ) {
                channelRanges[deviceChannel] = ReadChannelRanges ( deviceChannel );
            }
            short code;
            // A range missing from the table leaves code at 0, since TryGetValue sets the out
            // value to its default on a miss; that code is sent.
            channelRanges[deviceChannel].TryGetValue ( channelConfig.ProbeRange.InputRange, out code );
            handle.SetChannel ( deviceChannel, channelConfig.Enabled, code );
        }
    }

    /// <summary>
    /// The logger keeps no trigger of its own: the level is checked when the block is read.
    /// </summary>
    void ConfigureDevice( IDeviceModel deviceModel ) {
        // A request above MaxBlockSamples runs MaxBlockSamples samples.
        numBlockSamples = Math.Min ( deviceModel.SamplingConfig.CurrentNumSamples, MaxBlockSamples );
    }

    internal override int MinAdcCounts {
        get { return limits.MinCode; }
    }

    internal override int MaxAdcCounts {
        get { return limits.MaxCode; }
    }

    uint IntervalUs( IDeviceModel deviceModel ) {
        // Rounds to whole microseconds, never below 1: 2.4 µs becomes 2 and 0.3 µs becomes 1.
        return (uint)Math.Max ( 1, Math.Round ( deviceModel.SamplingConfig.CurrentSamplingInterval.TimeUnitsToMicroseconds () ) );
    }

    protected override void RunCapture( IDeviceModel deviceModel ) {
        lock ( DeviceHandle3.GetLock () ) {
            // The block length is NumBlockSamples, not the model's count directly.
            handle.RunBlock ( GetActiveDeviceChannels ( deviceModel ), NumBlockSamples, IntervalUs ( deviceModel ) );
        }
        bool ready = false;
        // Polls every millisecond until the unit is ready or the capture is cancelled. The lock is
        // taken per check, so other handle calls can run in between.
        while ( !ready && !Cancelled ) {
            lock ( DeviceHandle3.GetLock () ) {
                ready = handle.IsReady ();
            }
            if ( !ready ) {
                Thread.Sleep ( 1 );
            }
        }
    }

    protected override void StopCapture() {
        lock ( DeviceHandle3.GetLock () ) {
            handle.Stop ();
        }
    }

    protected override bool Ping() {
        lock ( DeviceHandle3.GetLock () ) {
            return handle.Ping ();
        }
    }

    /// <summary>
    /// Copies the block's samples of each active channel into its scope channel.
    /// </summary>
    public override void CollectData( ref DataBuffer data, IDeviceModel deviceModel, uint startSample, uint count, uint downSampleRatio, ushort segmentIndex, ObservableFlag cancel ) {
        short[] channels = GetActiveDeviceChannels ( deviceModel );
        short[][] values;
        lock ( DeviceHandle3.GetLock () ) {
            values = handle.GetValues ();
        }
        // A ratio of 0 is treated as 1, so every sample is taken.
        uint ratio = Math.Max ( downSampleRatio, 1 );
        uint written = 0;
        // values[c] is read as the samples of channels[c], the c-th active device channel.
        for ( int c = 0; c < channels.Length; c++ ) {
            short[] target = data.Channel ( TranslateToGarraRioChannel ( channels[c] ) );
            written = 0;
            // Takes every ratio-th sample from startSample. It stops at the end of the request, of
            // the block or of the target. Example: startSample 10, count 100 and ratio 4 read
            // indexes 10, 14, …, 106, which is 25 values.
            for ( uint i = startSample; i < startSample + count && i < values[c].Length && written < target.Length; i += ratio ) {
                target[written++] = values[c][i];
            }
        }
        // written restarts for each channel, so NumSamples is the last active channel's count, or
        // 0 with no active channels.
        data.NumSamples = written;
        data.CaptureTime = DateTime.Now;
    }

    partial class ProgressiveStreamer {

        /// <summary>
        /// Active device channels of the running block; queue c and values[c] both belong to
        /// channels[c].
        /// </summary>
        short[] channels;

        public void Start( ProgressiveBlockRequest setup ) {
            IDeviceModel deviceModel = setup.DeviceModel;
            channels = parent.GetActiveDeviceChannels ( deviceModel );
            channelCount = channels.Length;
            // Each active channel's queue holds what Fetch has read until Collect hands it over.
            channelQueues = new Queue<short>[channelCount];
            for ( int c = 0; c < channelCount; c++ ) {
                channelQueues[c] = new Queue<short> ();
            }
            latestValues = new short[channelCount];
            sampleIntervalUs = parent.IntervalUs ( deviceModel );
            samplesRequested = setup.NumSamples;
            samplesCollected = 0;
            isRunning = true;
            lock ( DeviceHandle3.GetLock () ) {
                // Runs the whole request as one block; Fetch then reads whatever GetLatestValues
                // returns.
                parent.handle.RunBlock ( channels, (int)samplesRequested, sampleIntervalUs );
            }
        }

        void Fetch() {
            short[][] values;
            lock ( DeviceHandle3.GetLock () ) {
                values = parent.handle.GetLatestValues ();
            }
            for ( int c = 0; c < channelCount; c++ ) {
                // Appends values in order; latestValues keeps each channel's most recent one.
                foreach ( short value in values[c] ) {
                    channelQueues[c].Enqueue ( value );
                    latestValues[c] = value;
                }
            }
        }

        /// <summary>
        /// Hands over what arrived since the last call, by scope channel.
        /// </summary>
        public void Collect( CaptureBuffer data ) {
            if ( !isRunning ) {
                return;
            }
            Fetch ();
            // Channel 0's queue sets the batch size, and that many values are taken from every
            // queue, so all queues must grow in step.
            int count = channelCount == 0 ? 0 : channelQueues[0].Count;
            if ( count > 0 ) {
                // The block spans all scope channels; channels with no active device channel stay
                // all zeros.
                short[][] block = new short[parent.limits.ChannelCount][];
                for ( int ch = 0; ch < block.Length; ch++ ) {
                    block[ch] = new short[count];
                }
                for ( int c = 0; c < channelCount; c++ ) {
                    short[] target = block[parent.TranslateToGarraRioChannel ( channels[c] )];
                    for ( int i = 0; i < count; i++ ) {
                        target[i] = channelQueues[c].Dequeue ();
                    }
                }
                samplesCollected += count;
                data.SetNumSamples ( count );
                data.Push ( new VelbebexDataBufferCollection ( block, block, 0 ), count );
            }
            // Checked even when nothing arrived. Once the total reaches the request, the buffer is
            // marked last and completed, and later calls return at once.
            if ( samplesCollected >= samplesRequested ) {
                isRunning = false;
                data.IsLastCollection = true;
                data.Complete ();
            }
        }

        /// <summary>
        /// Whether numberOfSamples samples have arrived and wait to be handed over.
        /// </summary>
        public bool CollectProgressive( ProgressiveCapture progressiveBlockBuffer, int numberOfSamples ) {
            Fetch ();
            // Fills the queues but dequeues nothing, so a later Collect still hands these values
            // over.
            return channelCount > 0 && channelQueues[0].Count >= numberOfSamples;
        }
    }
}

/// <summary>
/// Driver of the DrDaq logger.
/// </summary>
class DrDaqDriver : ChannelDriverBase {

    public DrDaqDriver( DrDaqSupport handle ) : base ( handle ) {
    }
}
