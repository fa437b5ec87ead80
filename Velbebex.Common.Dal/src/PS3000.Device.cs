/*
 * Three DeviceBase drivers, each picking a streamer implementation in its constructor from
 * model-group checks. The 4000 and 5000 drivers report a zero analogue offset range under the
 * native driver lock and refuse the asynchronous GetValues call. The 5000 driver also maps its
 * extended streaming call onto the plain one and rejects SetDataBufferWithMode.
 */
using System;
using System.Runtime.InteropServices;

using Velbebex.Common.Dal;
using Velbebex.Common.DalDefinitions;

partial class FourThousandSeriesDriver : DeviceBase {

    public FourThousandSeriesDriver( Ps4000Support handle ) : base ( handle ) {
        // The advanced check comes first, so a model that passes both checks gets
        // AdvancedStreamer. Models passing neither fall back to BasicStreamer.
        if ( IsAdvancedModel () ) {
            streamer = new AdvancedStreamer ( this );
            return;
        }
        if ( IsStandardModel () ) {
            streamer = new StandardStreamer ( this );
            return;
        }
        streamer = new BasicStreamer ( this );
    }

    protected override StandardDriverStatusCode GetAnalogueOffsetRange( Coupling dc, IFeatureValue.InputRange range, ref float minAnalogOffset, ref float maxAnalogOffset ) {
        StandardDriverStatusCode status;
        // Both bounds are set to zero and Ok is returned for every coupling and range. Taking
        // driver.SyncRoot serialises this with other calls that lock it.
        lock ( driver.SyncRoot ) {
            minAnalogOffset = maxAnalogOffset = 0f;
            status = StandardDriverStatusCode.Ok;
        }
        return status;
    }

    protected override bool HasFrequencyCounter( NativeDriver.Channel channel ) {
        // The answer depends only on the model, never on the channel.
        return HasAdvancedFeatures ();
    }

    protected override bool CanAverageStreaming() {
        return HasAdvancedFeatures ();
    }

    protected override StandardDriverStatusCode GetValues( uint startIndex, uint noOfSamples, uint downSampleRatio, IFeatureValue.DownSampleRatioMode downSampleRatioMode, ushort segmentIndex, IFeatureValue.DataReadyCallback lpPs5000DataReady, IntPtr pVoid ) {
        // Always throws, so callers must not use the asynchronous GetValues path on this series.
        throw new NotSupportedException ( "Async GetValues not supported on 4000 series" );
    }

    class EmptyState {
        public EmptyState() {
        }
    }
}

partial class DefaultSeriesDriver : DeviceBase {

    public DefaultSeriesDriver( Ps6000Support handle ) : base ( handle ) {
        streamer = new DefaultStreamer ( this );
    }
}

partial class FiveThousandSeriesDriver : DeviceBase {

    public FiveThousandSeriesDriver( Ps5000Support handle ) : base ( handle ) {
        // Model groups C, E and D reuse the streamer nested in DefaultSeriesDriver; all other
        // models get FiveThousandStreamer.
        if ( IsModelGroupC () || IsModelGroupE () || IsModelGroupD () ) {
            streamer = new DefaultSeriesDriver.DefaultStreamer ( this );
            return;
        }
        streamer = new FiveThousandStreamer ( this );
    }

    protected override StandardDriverStatusCode GetAnalogueOffsetRange( Coupling dc, IFeatureValue.InputRange range, ref float minAnalogOffset, ref float maxAnalogOffset ) {
        StandardDriverStatusCode status;
        lock ( driver.SyncRoot ) {
            minAnalogOffset = maxAnalogOffset = 0f;
            status = StandardDriverStatusCode.Ok;
        }
        return status;
    }

    protected override StandardDriverStatusCode RunStreamingEx( ref uint sampleInterval, IFeatureValue.TimeUnits sampleIntervalTimeUnits, uint maxPreTriggerSamples, uint maxPostPreTriggerSamples, [MarshalAs ( UnmanagedType.Bool )] bool autoStop, uint downSamplingRatio, short downSampleRatioMode, uint overviewBufferSize ) {
        // downSampleRatioMode is dropped; every other argument passes straight through to
        // RunStreaming.
        return RunStreaming ( ref sampleInterval, sampleIntervalTimeUnits, maxPreTriggerSamples, maxPostPreTriggerSamples, autoStop, downSamplingRatio, overviewBufferSize );
    }

    protected override StandardDriverStatusCode GetValues( uint startIndex, uint noOfSamples, uint downSampleRatio, IFeatureValue.DownSampleRatioMode downSampleRatioMode, ushort segmentIndex, IFeatureValue.DataReadyCallback lpPs5000DataReady, IntPtr pVoid ) {
        throw new NotSupportedException ( "Async GetValues not supported on 5000 series" );
    }

    protected override StandardDriverStatusCode SetDataBufferWithMode( NativeDriver.Channel channel, short[] buffer, int bufferLth, ushort segmentIndex, IFeatureValue.DownSampleRatioMode mode ) {
        // Always throws NotImplementedException for any channel or mode.
        throw new NotImplementedException ( "SetDataBufferWithMode not implemented on 5000" );
    }
}
