/*
 * Converts raw ADC counts to volts and back, and builds block captures from readings that arrive
 * at irregular times. AdcVoltageConverter applies a linear scale and offset. It maps the ADC
 * extremes to infinities and an optional missing-data code to NaN. SampleRingBuffer receives
 * timestamped readings and interpolates them linearly onto a fixed sample grid. It also detects a
 * threshold crossing or auto-trigger timeout and hands new samples out through CopyTo.
 * AsyncBlockCollector reads single values from an ISingleValueReader and timestamps them. It feeds
 * them into the ring buffer until the configured sample count is reached, and callers can copy out
 * whatever has arrived.
 */
using System;
using System.Collections.Generic;
using Velbebex.Common.Dal;

using System.Threading;
using System.Diagnostics;

partial class AdcVoltageConverter : IVoltageConverter {

    readonly double sensitivity;
    readonly double analogOffset;
    readonly bool useMissingDataValue;
    readonly int missingDataCount;
    ValueRange<int> adcRange;
    ChannelConfig fullScale;

    public AdcVoltageConverter( IChannelConfig channelConfig, bool useMissingData )
        : this ( channelConfig.ProbeRange.InputRange, channelConfig.MinAdcCounts, channelConfig.MaxAdcCounts ) {
        missingDataCount = channelConfig.MissingDataCount;
        useMissingDataValue = useMissingData;

        sensitivities = channelConfig.Probe.GetSensitivities ();
    }

    public void ToVolts( short[] adcCounts, float[] voltages, int length ) {
        for ( int ii = length, ix = 0; ix < ii; ++ix ) {
            voltages[ix] = ToVolts ((int)adcCounts[ix]);
        }
    }

    public float ToVolts( int adcCount ) {
        float voltage;
        // The range extremes are tested before the missing-data code, so a missing-data code equal
        // to an extreme still yields an infinity rather than NaN.
        if ( adcCount == adcRange.Minimum () ) {
            voltage = Single.NegativeInfinity;
        } else if ( adcCount == adcRange.Maximum () ) {
            voltage = Single.PositiveInfinity;
        } else if ( useMissingDataValue && adcCount == missingDataCount ) {
            voltage = Single.NaN;
        } else {
            // Example, sensitivity 0.01 and offset 0.5: 100 counts gives 1.5 V.
            voltage = (float)( adcCount * sensitivity + analogOffset );
        }
        return voltage;
    }

    public int ToAdcCounts( float volts ) {
        // Voltages outside the full-scale limits return the ADC extremes, which ToVolts maps back
        // to infinities.
        if ( volts > fullScale.HighLimit ().Volts () ) {
            return adcRange.Maximum ();
        }
        if ( volts < fullScale.LowLimit ().Volts () ) {
            return adcRange.Minimum ();
        }
        // Inverse of ToVolts: with sensitivity 0.01 and offset 0.5, 1.5 V gives 100. Math.Round
        // rounds exact midpoints to the even count.
        int adcCount = (int)Math.Round ( ( volts - analogOffset ) / sensitivity );
        return adcCount;
    }

    public void ToAdcCounts( float[] voltages, short[] adcCounts, int length, int maximum, int minimum ) {
        for ( int ii = length, ix = 0; ix < ii; ++ix ) {
            int adcCount = ToAdcCounts ( voltages[ix] );
            // Each count is clamped to the caller's bounds before being narrowed to short. The
            // minimum test runs last, so it wins if the bounds cross.
            if ( adcCount > maximum ) {
                adcCount = maximum;
            }
            if ( adcCount < minimum ) {
                adcCount = minimum;
            }
            adcCounts[ix] = (short)adcCount;
        }
    }

}


partial class SampleRingBuffer {

    /// <summary>
    /// Guards the ring indices, counts and trigger state that AddSample and CopyTo share.
    /// </summary>
    object syncObject;
    /// <summary>
    /// One array per channel, each maxSamples long. MaxSamples reads channel 0's length, so at
    /// least one channel is required.
    /// </summary>
    short[][] buffer;
    int startIndex;
    int endIndex;
    int numValidSamples;
    short autoThreshold;
    TriggerThresholdDirection autoThresholdDirection;
    int triggerChannel;
    bool hasTriggered;
    bool hasSetHasTriggered;
    int remainingPreTriggerSamples;
    int triggerOffsetIndex;
    /// <summary>
    /// The consumer's running sample total as of the last CopyTo. Trigger detection is armed only
    /// once it reaches remainingPreTriggerSamples.
    /// </summary>
    int triggerCollectionStartIndex;
    TriggerMode triggerMode;
    /// <summary>
    /// The previous reading, used as the start point for interpolation.
    /// </summary>
    short[] channelValuesPrevious;
    long lastCallbackTime;
    long sampleInterval;
    long adjustedCollectionStartTime;
    int autoTimer;

    public SampleRingBuffer( int maxSamples, int numChannels, IDeviceModel deviceModel ) {
        syncObject = new object ();
        buffer = new short[numChannels][];
        channelValuesPrevious = new short[numChannels];
        lastCallbackTime = -1;
        // The grid step for AddSample: the configured interval in microseconds, multiplied by
        // 1000.
        sampleInterval = (long)Math.Round ( ( deviceModel.SamplingConfig.CurrentSamplingInterval.TimeUnitsToMicroseconds () * 1000.0f ) );
        this.adjustedCollectionStartTime = -1;
        for ( int ii = 0; ii < numChannels; ++ii ) {
            buffer[ii] = new short[maxSamples];
        }

        ITriggerConfig triggerConfig = deviceModel.TriggerConfig;
        ISamplingConfig samplingConfig = deviceModel.SamplingConfig;

        triggerMode = triggerConfig.CurrentMode;

        remainingPreTriggerSamples = GetRemainingPreTriggerSamples ( deviceModel );
        autoTimer = GetAutoTimer ( samplingConfig );

        autoThreshold = GetTriggerAdcCounts ( deviceModel.ChannelConfig(triggerConfig.CurrentSource.Index), triggerConfig, deviceModel.CaptureConfig.UseMissingDataValue );
        triggerChannel = triggerConfig.CurrentSource.Index;

        autoThresholdDirection = triggerConfig.GetTriggerProperties ( triggerChannel ).ThresholdDirection;

        // With trigger mode None the buffer counts as triggered from the start.
        hasTriggered = triggerMode == TriggerMode.None;
        // Holds whether the previous trigger-channel sample was above threshold. Starting it as
        // true for Rising and false for Falling means the very first sample can never trigger; a
        // genuine crossing is needed.
        hasSetHasTriggered = autoThresholdDirection == TriggerThresholdDirection.Rising;

        calculatedCollectionStartTime = triggerConfig.CalculateAdjustedCollectionStartTime ();
    }

    public int NumValidSamples {
        get {
            return numValidSamples;
        }
    }

    public bool IsComplete {
        get {
            return numValidSamples >= MaxSamples;
        }
    }

    public void AddSample( short[] channelValues, long callbackTime ) {
        lock ( syncObject ) {
            // Once full, further readings are dropped, including their interpolation start point.
            if ( numValidSamples >= MaxSamples ) {
                return;
            }

            // The first reading only seeds channelValuesPrevious and lastCallbackTime; samples are
            // produced from the second reading on.
            if ( lastCallbackTime > -1.0 ) {
                long dt = (long)lastCallbackTime - adjustedCollectionStartTime;
                long dt2 = (long)callbackTime - adjustedCollectionStartTime;
                float dt6 = dt2 - dt;
                // dt5 is the first grid point at or after the previous reading. Example: interval
                // 100, dt 250, dt2 480: 250 % 100 = 50, so dt5 = 300, and the loop writes 300 and
                // 400. A point equal to dt2 is written on the next call, where it starts at dt.
                long dt5 = (long)( dt + ( sampleInterval - dt % sampleInterval ) % sampleInterval );

                while ( dt5 < dt2 && numValidSamples < MaxSamples ) {

                    // The loop only runs when dt2 > dt, so dt6 is never zero here. Example: (300 -
                    // 250) / 230 ≈ 0.22.
                    float fraction = (float)( dt5 - dt ) / dt6;
                    WriteInterpolated ( channelValues, fraction );

                    dt5 += sampleInterval;
                    // The trigger test sees the sample just written at EndIndex, before the index
                    // advances.
                    ValidateTrigger ( buffer[triggerChannel][EndIndex], !hasTriggered && triggerCollectionStartIndex >= remainingPreTriggerSamples );
                    EndIndex++;

                    // Before the trigger, the count stops at remainingPreTriggerSamples. Writing
                    // continues round the ring, overwriting the oldest pre-trigger samples.
                    if ( hasTriggered || numValidSamples < remainingPreTriggerSamples ) {
                        ++numValidSamples;
                    }
                }
            }
            Array.Copy ( channelValues, channelValuesPrevious, channelValuesPrevious.Length ) ;
            lastCallbackTime = callbackTime;
        }
    }

    public void CopyTo( CaptureBuffer dataBuffer ) {
        short[][] source = new short[buffer.Length][];
        int numSamplesToCopy;

        lock ( syncObject ) {
            // This is the ring distance from StartIndex to EndIndex. Example: MaxSamples 1000,
            // start 900, end 100 gives 200.
            numSamplesToCopy = ( MaxSamples + EndIndex - StartIndex ) % MaxSamples;
            if ( numSamplesToCopy == 0 ) {
                return; // Copying zero samples gives an exception
            }
            for ( int ii = 0; ii < buffer.Length; ++ii ) {
                source[ii] = new short[numSamplesToCopy];
                CopyToBuffer ( source, ii, StartIndex ) ;
            }
            dataBuffer.SetNumSamples ( numSamplesToCopy );
            dataBuffer.SetComplete ( IsComplete );
            dataBuffer.SetTriggered ( hasTriggered );
            // The trigger position is expressed relative to the first copied sample, using the
            // same wrap arithmetic.
            dataBuffer.SetTriggerOffset ( ( MaxSamples + triggerOffsetIndex - StartIndex ) % MaxSamples );
        }
        dataBuffer.Push ( new VelbebexDataBufferCollection ( source, source, 0 ), numSamplesToCopy );
        // The consumer's total arms trigger detection in AddSample. StartIndex moves past the
        // copied samples, so the next call returns only new ones.
        triggerCollectionStartIndex = dataBuffer.SamplesCollected ();
        StartIndex = StartIndex + numSamplesToCopy;
    }

    void CopyToBuffer( short[][] destinationBuffer, int buffer, int startIndex ) {
        if ( EndIndex > startIndex ) {
            // Buffer.BlockCopy works in bytes, hence the factor 2 for short. This branch handles
            // an unwrapped range.
            int count = ( EndIndex - startIndex ) * 2 ;
            System.Buffer.BlockCopy ( this.buffer[buffer], startIndex * 2, destinationBuffer[buffer], 0, count );
            return;
        }
        // Wrapped range: copies the tail from startIndex to the array end, then the head from 0 to
        // EndIndex after it.
        if ( startIndex >= EndIndex ) {
            int dstOffset = 0;
            int count = ( this.buffer[buffer].Length - startIndex ) * 2 ;
            if ( count > 0 ) {
                System.Buffer.BlockCopy ( this.buffer[buffer], startIndex * 2, destinationBuffer[buffer], 0, count );
                dstOffset = count;
            }
            count = EndIndex * 2 ;
            if ( count > 0 ) {
                System.Buffer.BlockCopy ( this.buffer[buffer], 0, destinationBuffer[buffer], dstOffset, count );
            }
        }
    }

    void WriteInterpolated( short[] channelValues, float fraction ) {
        for ( int ii = 0; ii < buffer.Length; ++ii ) {
            // Linear interpolation per channel. Example: previous 100, current 200, fraction 0.25
            // gives 125.
            buffer[ii][EndIndex] = (short)Math.Round ( ( channelValues[ii] - channelValuesPrevious[ii] ) * fraction + channelValuesPrevious[ii] );
        }
    }

    void ValidateTrigger( short triggerChannelValue, bool isInPreTriggerMode ) {
        // Equal to the threshold counts as not above.
        bool currentAboveThreshold = triggerChannelValue > this.autoThreshold;

        if ( isInPreTriggerMode ) {
            if ( triggerMode == TriggerMode.Auto ) {
                // In Auto mode each pre-trigger sample counts down autoTimer, and reaching zero
                // forces a trigger.
                --autoTimer;
            }
            // Recomputed on every pre-trigger sample. Once true, isInPreTriggerMode becomes false
            // for later calls, so the trigger latches.
            hasTriggered = ( ( autoThresholdDirection == TriggerThresholdDirection.Rising && currentAboveThreshold &&
                            hasSetHasTriggered == false ) ||
                          ( autoThresholdDirection == TriggerThresholdDirection.Falling && !currentAboveThreshold &&
                            hasSetHasTriggered ) || autoTimer <= 0 );

            if ( hasTriggered ) {
                // Records the index of the sample that fired the trigger.
                triggerOffsetIndex = endIndex ;
            }
        }
        hasSetHasTriggered = currentAboveThreshold;
    }

    int EndIndex {
        get {
            return endIndex;
        }
        set {
            // Both index setters wrap modulo MaxSamples, so incrementing past the end returns to
            // 0.
            endIndex = value % MaxSamples;
        }
    }

    int StartIndex {
        get {
            return startIndex;
        }
        set {
            startIndex = value % MaxSamples;
        }
    }

    int MaxSamples {
        get {
            return buffer[0].Length;
        }
    }

    static short GetTriggerAdcCounts( IChannelConfig channelConfig, ITriggerConfig triggerConfig, bool useMissingData ) {
        IVoltageConverter adcTranslate = null;
        int source = triggerConfig.CurrentSource.Index;

        // The trigger level in volts is converted with the trigger channel's own scaling, then
        // narrowed to short.
        adcTranslate = VoltageConverterFactory.CreateConverter ( channelConfig, useMissingData ) ;

        return (short)adcTranslate.ToAdcCounts ( triggerConfig.GetTriggerProperties ( source ).LevelVolts );
    }

}



partial class AsyncBlockCollector {

    ISingleValueReader pseudoStreamer;
    readonly SampleRingBuffer progressiveBlockBuffer;
    Stopwatch stopwatch;
    readonly int intervalNs;
    bool stopping;

    readonly System.Windows.Forms.MethodInvoker endCollect;
    IAsyncResult endCollectAsyncResult;

    IDeviceModel deviceModel;

    public AsyncBlockCollector( ISingleValueReader pseudoStreamer, IDeviceModel deviceModel ) {
        this.pseudoStreamer = pseudoStreamer;
        // RunCollection is the collection loop that BeginCollect starts asynchronously through
        // this delegate.
        this.endCollect = new System.Windows.Forms.MethodInvoker ( this.RunCollection );

        ISamplingConfig samplingConfig = deviceModel.SamplingConfig;

        // The configured sampling interval in microseconds, multiplied by 1000.
        intervalNs = (int)Math.Round ( samplingConfig.CurrentSamplingInterval.TimeUnitsToMicroseconds () * 1000.0 );

        this.deviceModel = deviceModel;

        // The ring holds the configured sample count for every channel, so the capture is complete
        // once that many samples are valid.
        progressiveBlockBuffer = new SampleRingBuffer ( deviceModel.SamplingConfig.CurrentNumSamples, deviceModel.NumChannels, deviceModel );
    }

    void CollectSingleValue() {
        if ( !progressiveBlockBuffer.IsComplete ) {
            short[] values = new short[deviceModel.NumChannels];

            ThreadPriority oldPriority = Thread.CurrentThread.Priority;
            // When the reader gives no timestamp of its own, the read runs at highest priority in
            // a critical region. This keeps the host timer reading close to the read. The finally
            // block restores the old priority.
            if ( !this.pseudoStreamer.CanReportSingleValueTime ) {
                // Make the thread uninterruptible
                Thread.CurrentThread.Priority = ThreadPriority.Highest;
                Thread.BeginCriticalRegion ();
            }
            long systemTimeUs;
            try {
                systemTimeUs = this.pseudoStreamer.GetSingleValue ( values );
                if ( !this.pseudoStreamer.CanReportSingleValueTime ) {
                    systemTimeUs = highResolutionTimer.ElapsedMicroseconds () ;
                }
            } finally {
                if ( !this.pseudoStreamer.CanReportSingleValueTime ) {
                    Thread.EndCriticalRegion ();
                    Thread.CurrentThread.Priority = oldPriority;
                }
            }

            // The buffer interpolates this reading onto the sample grid using its timestamp.
            progressiveBlockBuffer.AddSample ( values, systemTimeUs );

            if ( progressiveBlockBuffer.IsComplete ) {
                EndCollect ();
            }
        }
    }

    public void AddData( CaptureBuffer buffer ) {
        progressiveBlockBuffer.CopyTo ( buffer );
    }

    public void BeginCollect() {
        stopping = false;
        // Must run before EndCollect, which waits on the IAsyncResult stored here.
        endCollectAsyncResult = endCollect.BeginInvoke ( null, null );
    }

    public void EndCollect() {
        // The stopping flag makes repeated EndCollect calls return at once. BeginCollect clears
        // it.
        if ( stopping ) {
            return;
        }

        stopping = true;
        // Blocks until RunCollection returns.
        endCollect.EndInvoke ( endCollectAsyncResult );
    }


    public int SampleCount {
        get {
            return progressiveBlockBuffer.NumValidSamples;
        }
    }

}
