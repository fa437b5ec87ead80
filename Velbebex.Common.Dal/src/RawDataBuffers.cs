/*
 * Holds the per-channel sample arrays of a progressive capture and fills them from driver source
 * buffers. The constructor only sizes the outer arrays. AllocateAnalogBuffers and
 * AllocateDigitalBuffers must run before Store, because until then every slot is null and Store
 * copies nothing. Disabled channels keep null slots. SamplingProvider separately carries the
 * capture's sample interval.
 */
using System;

/// <summary>
/// The sample store of a progressive capture: minimum, maximum and average values by channel.
/// </summary>
public class RawDataBuffers : IDataStore
{
    /// <summary>
    /// One slot per channel; the min, max and average slots of a channel are always allocated or
    /// cleared together.
    /// </summary>
    private readonly short[][] minValues;
    private readonly short[][] maxValues;
    private readonly short[][] averageValues;
    private readonly short[][] digitalValues;

    public RawDataBuffers(int numChannels, int numLogicAnalysers)
    {
        minValues = new short[numChannels][];
        maxValues = new short[numChannels][];
        averageValues = new short[numChannels][];
        digitalValues = new short[numLogicAnalysers][];
    }

    /// <summary>
    /// Buffers for the model's enabled channels.
    /// </summary>
    public void AllocateAnalogBuffers(IDeviceModel deviceModel, uint numSamples)
    {
        for (int ch = 0; ch < minValues.Length; ch++)
        {
            IChannelConfig channel = deviceModel.ChannelConfig(ch);
            bool used = channel != null && channel.Enabled;
            // Example: with 1000 samples and only channel 0 enabled, channel 0 gets three
            // 1000-element arrays and channel 1 gets nulls; reallocating replaces any earlier
            // arrays and their samples.
            minValues[ch] = used ? new short[numSamples] : null;
            maxValues[ch] = used ? new short[numSamples] : null;
            averageValues[ch] = used ? new short[numSamples] : null;
        }
    }

    public void AllocateDigitalBuffers(IDeviceModel deviceModel, uint numSamples)
    {
        for (int port = 0; port < digitalValues.Length; port++)
        {
            ILogicAnalyserPort logicPort = deviceModel.LogicAnalyser(port);
            digitalValues[port] = logicPort != null && logicPort.Enabled ? new short[numSamples] : null;
        }
    }

    public short[][] MinValues
    {
        get { return minValues; }
    }

    public short[][] MaxValues
    {
        get { return maxValues; }
    }

    public short[][] AverageValues
    {
        get { return averageValues; }
    }

    public void Store(ISourceBuffers src, int srcIndex, int length, int destIndex)
    {
        for (int ch = 0; ch < minValues.Length; ch++)
        {
            // A channel is copied only if both sides have it; the source check looks at MinValues
            // alone and takes max and average to match.
            if (minValues[ch] == null || ch >= src.MinValues.Length || src.MinValues[ch] == null)
            {
                continue;
            }
            // Source positions are shifted by src.Offset: with Offset 16, srcIndex 4, length 100
            // and destIndex 200, source elements 20..119 land at 200..299.
            Array.Copy(src.MinValues[ch], src.Offset + srcIndex, minValues[ch], destIndex, length);
            Array.Copy(src.MaxValues[ch], src.Offset + srcIndex, maxValues[ch], destIndex, length);
            Array.Copy(src.AverageValues[ch], src.Offset + srcIndex, averageValues[ch], destIndex, length);
        }
    }
}

/// <summary>
/// The sampling of a progressive capture: its interval in seconds.
/// </summary>
public class SamplingProvider
{
    private readonly float intervalSeconds;

    public SamplingProvider(float intervalSeconds)
    {
        this.intervalSeconds = intervalSeconds;
    }

    public float IntervalSeconds
    {
        get { return intervalSeconds; }
    }
}
