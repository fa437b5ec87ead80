/*
 * Runs progressive-block streaming for a DeviceBase unit and wraps driver calls that subclasses
 * may replace. StartProgressiveBlock and CollectLatest forward to streamer, which DeviceBase's
 * constructor creates. Streamer.Start registers a buffer per channel with the driver and starts
 * streaming. Each Collect then asks the driver for the samples written since the last call and
 * copies them out of those buffers. The streamer makes every driver call under driver.SyncRoot, so
 * registration, start and reads never interleave with other users of the handle.
 */
using System;
using System.Runtime.InteropServices;
using Velbebex.Common.DalDefinitions;

public abstract partial class DeviceBase
{
    /// <summary>
    /// 65,536 samples per channel buffer, also passed to the driver as the overview buffer size.
    /// </summary>
    private const int StreamBufferSize = 1 << 16;

    protected Streamer streamer;

    public override void StartProgressiveBlock(ProgressiveBlockRequest setup)
    {
        streamer.Start(setup);
    }

    public override void CollectLatest(CaptureBuffer data)
    {
        streamer.Collect(data);
    }

    public override int NumStreamingValues()
    {
        int numSamples;
        // Check throws on any failure status, so a count is returned only on success.
        lock (driver.SyncRoot)
        {
            Check(driver.NumStreamingValues(out numSamples));
        }
        return numSamples;
    }

    protected virtual StandardDriverStatusCode GetAnalogueOffsetRange(Coupling dc, IFeatureValue.InputRange range, ref float minAnalogOffset, ref float maxAnalogOffset)
    {
        lock (driver.SyncRoot)
        {
            return driver.GetAnalogueOffsetRange(dc, range, out minAnalogOffset, out maxAnalogOffset);
        }
    }

    /// <summary>
    /// Units with a frequency counter on a channel override this.
    /// </summary>
    protected virtual bool HasFrequencyCounter(NativeDriver.Channel channel)
    {
        return false;
    }

    protected virtual bool CanAverageStreaming()
    {
        return false;
    }

    /// <summary>
    /// Reads the values and then calls lpDataReady with their number.
    /// </summary>
    protected virtual StandardDriverStatusCode GetValues(uint startIndex, uint noOfSamples, uint downSampleRatio, IFeatureValue.DownSampleRatioMode downSampleRatioMode, ushort segmentIndex, IFeatureValue.DataReadyCallback lpDataReady, IntPtr pVoid)
    {
        short overflow;
        StandardDriverStatusCode status;
        lock (driver.SyncRoot)
        {
            // The driver writes back into noOfSamples how many it read.
            status = driver.GetValues(startIndex, ref noOfSamples, downSampleRatio, downSampleRatioMode, segmentIndex, out overflow);
        }
        // The callback runs after the lock is released, whatever status the driver returned.
        lpDataReady(driver.Id, (int)noOfSamples, overflow, pVoid);
        return status;
    }

    protected virtual StandardDriverStatusCode RunStreamingEx(ref uint sampleInterval, IFeatureValue.TimeUnits sampleIntervalTimeUnits, uint maxPreTriggerSamples, uint maxPostPreTriggerSamples, [MarshalAs(UnmanagedType.Bool)] bool autoStop, uint downSamplingRatio, short downSampleRatioMode, uint overviewBufferSize)
    {
        // Takes no lock of its own; Streamer.Start calls it while holding SyncRoot.
        return driver.RunStreaming(ref sampleInterval, sampleIntervalTimeUnits, maxPreTriggerSamples, maxPostPreTriggerSamples, autoStop, downSamplingRatio, (IFeatureValue.DownSampleRatioMode)downSampleRatioMode, overviewBufferSize);
    }

    protected virtual StandardDriverStatusCode RunStreaming(ref uint sampleInterval, IFeatureValue.TimeUnits sampleIntervalTimeUnits, uint maxPreTriggerSamples, uint maxPostPreTriggerSamples, bool autoStop, uint downSamplingRatio, uint overviewBufferSize)
    {
        // Always passes DownSampleRatioMode.None.
        return driver.RunStreaming(ref sampleInterval, sampleIntervalTimeUnits, maxPreTriggerSamples, maxPostPreTriggerSamples, autoStop, downSamplingRatio, IFeatureValue.DownSampleRatioMode.None, overviewBufferSize);
    }

    protected virtual StandardDriverStatusCode SetDataBufferWithMode(NativeDriver.Channel channel, short[] buffer, int bufferLth, ushort segmentIndex, IFeatureValue.DownSampleRatioMode mode)
    {
        // Passes no mode to the driver.
        return driver.SetDataBuffer(channel, buffer, bufferLth, segmentIndex);
    }

    /// <summary>
    /// Streams a progressive block: starts the unit streaming and hands over what arrived.
    /// Subclasses pick the driver call (UsesModeCall) and the down-sampling mode.
    /// </summary>
    protected internal class Streamer
    {
        protected readonly DeviceBase device;
        /// <summary>
        /// One array per unit channel, null for channels disabled at Start. Collect copies new
        /// samples out of these.
        /// </summary>
        private short[][] buffers;

        public Streamer(DeviceBase device)
        {
            this.device = device;
        }

        /// <summary>
        /// Whether the unit's driver takes the down-sampling mode with the streaming call.
        /// </summary>
        protected virtual bool UsesModeCall
        {
            get { return false; }
        }

        protected virtual IFeatureValue.DownSampleRatioMode Mode
        {
            get { return IFeatureValue.DownSampleRatioMode.None; }
        }

        /// <summary>
        /// Starts streaming setup.NumSamples samples at the model's sampling interval.
        /// </summary>
        public void Start(ProgressiveBlockRequest setup)
        {
            IDeviceModel deviceModel = setup.DeviceModel;
            lock (device.driver.SyncRoot)
            {
                buffers = new short[device.NumChannels][];
                for (int ch = 0; ch < buffers.Length; ch++)
                {
                    // Disabled channels get no array, but null is still registered for them.
                    if (deviceModel.ChannelConfig(ch).Enabled)
                    {
                        buffers[ch] = new short[StreamBufferSize];
                    }
                    // The Mode property picks either the plain driver call or
                    // SetDataBufferWithMode for registering each buffer.
                    if (Mode == IFeatureValue.DownSampleRatioMode.None)
                    {
                        Check(device.driver.SetDataBuffer((NativeDriver.Channel)ch, buffers[ch], StreamBufferSize, 0));
                    }
                    else
                    {
                        Check(device.SetDataBufferWithMode((NativeDriver.Channel)ch, buffers[ch], StreamBufferSize, 0, Mode));
                    }
                }
                // Sends the interval in whole nanoseconds, truncated; the driver may change it
                // through ref.
                uint interval = (uint)deviceModel.SamplingConfig.CurrentSamplingInterval.ToNanoseconds();
                // Both calls ask for no pre-trigger samples, setup.NumSamples after the trigger,
                // auto-stop on and a ratio of 1. They differ only in whether Mode is passed.
                if (UsesModeCall)
                {
                    Check(device.RunStreamingEx(ref interval, IFeatureValue.TimeUnits.Ns, 0, setup.NumSamples, true, 1, (short)Mode, StreamBufferSize));
                }
                else
                {
                    Check(device.RunStreaming(ref interval, IFeatureValue.TimeUnits.Ns, 0, setup.NumSamples, true, 1, StreamBufferSize));
                }
            }
        }

        /// <summary>
        /// Hands the samples that arrived since the last call to data.
        /// </summary>
        public void Collect(CaptureBuffer data)
        {
            lock (device.driver.SyncRoot)
            {
                // The callback gives where in the buffers the new samples start and how many there
                // are.
                Check(device.driver.GetStreamingLatestValues(delegate(short handle, int noOfSamples, uint startIndex, bool overflow, uint triggerAt, bool triggered, bool autoStop, IntPtr parameter)
                {
                    if (triggered)
                    {
                        // Trigger state is recorded before this batch's samples are pushed.
                        data.HasTriggered = true;
                        data.TriggerIndex = (int)triggerAt;
                    }
                    if (noOfSamples > 0)
                    {
                        // Copies each batch into fresh arrays, with zeros for disabled channels.
                        // Example: 100 samples at startIndex 1000 copy buffers[ch][1000..1099].
                        short[][] block = new short[buffers.Length][];
                        for (int ch = 0; ch < block.Length; ch++)
                        {
                            block[ch] = new short[noOfSamples];
                            if (buffers[ch] != null)
                            {
                                Array.Copy(buffers[ch], startIndex, block[ch], 0, noOfSamples);
                            }
                        }
                        data.SetNumSamples(noOfSamples);
                        data.Push(new VelbebexDataBufferCollection(block, block, 0), noOfSamples);
                    }
                    // On auto-stop the batch above is pushed first, then the buffer is marked last
                    // and completed.
                    if (autoStop)
                    {
                        data.IsLastCollection = true;
                        data.Complete();
                    }
                }, IntPtr.Zero));
            }
        }
    }
}
