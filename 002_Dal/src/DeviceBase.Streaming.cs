using System;
using Velbebex.Common.DalDefinitions;

public abstract partial class DeviceBase
{
    private const int StreamBufferSize = 1 << 16;

    private short[][] streamBuffers;

    /// <summary>
    /// Starts streaming setup.NumSamples samples at the model's sampling interval.
    /// </summary>
    public override void StartProgressiveBlock(ProgressiveBlockRequest setup)
    {
        IDeviceModel deviceModel = setup.DeviceModel;
        lock (driver.SyncRoot)
        {
            streamBuffers = new short[NumChannels][];
            for (int ch = 0; ch < NumChannels; ch++)
            {
                if (deviceModel.ChannelConfig(ch).Enabled)
                {
                    streamBuffers[ch] = new short[StreamBufferSize];
                }
                Check(driver.SetDataBuffer((NativeDriver.Channel)ch, streamBuffers[ch], StreamBufferSize, 0));
            }
            uint interval = (uint)deviceModel.SamplingConfig.CurrentSamplingInterval.ToNanoseconds();
            Check(driver.RunStreaming(ref interval, IFeatureValue.TimeUnits.Ns, 0, setup.NumSamples, true, 1, StreamBufferSize));
        }
    }

    /// <summary>
    /// Hands the samples that arrived since the last call to data.
    /// </summary>
    public override void CollectLatest(CaptureBuffer data)
    {
        lock (driver.SyncRoot)
        {
            Check(driver.GetStreamingLatestValues(delegate(short handle, int noOfSamples, uint startIndex, bool overflow, uint triggerAt, bool triggered, bool autoStop, IntPtr parameter)
            {
                if (triggered)
                {
                    data.HasTriggered = true;
                    data.TriggerIndex = (int)triggerAt;
                }
                if (noOfSamples > 0)
                {
                    short[][] block = new short[streamBuffers.Length][];
                    for (int ch = 0; ch < block.Length; ch++)
                    {
                        block[ch] = new short[noOfSamples];
                        if (streamBuffers[ch] != null)
                        {
                            Array.Copy(streamBuffers[ch], startIndex, block[ch], 0, noOfSamples);
                        }
                    }
                    data.SetNumSamples(noOfSamples);
                    data.Push(new VelbebexDataBufferCollection(block, block, 0), noOfSamples);
                }
                if (autoStop)
                {
                    data.IsLastCollection = true;
                    data.Complete();
                }
            }, IntPtr.Zero));
        }
    }

    public override int NumStreamingValues()
    {
        int numSamples;
        lock (driver.SyncRoot)
        {
            Check(driver.NumStreamingValues(out numSamples));
        }
        return numSamples;
    }
}
