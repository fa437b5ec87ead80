using System;
using Velbebex.Common.Dal;

/// <summary>
/// The samples of one capture, in volts scaled by each channel's probe, for each channel that was
/// on; a channel that was off has no samples. A logic analyser port that was on keeps its values
/// (bit n its input n).
/// </summary>
internal class CaptureData : IDecimationSettings, IDisposable
{
    private float[][] channels;
    private short[][] ports = new short[0][];
    private readonly uint sampleCount;
    private readonly DataRequestType type;
    private readonly IIndexBuffer<uint> indices;
    private readonly uint downSampleRatio;
    private readonly DateTime captureTime;

    public CaptureData(float[][] channels, uint sampleCount, DataRequestType type, IIndexBuffer<uint> indices, uint downSampleRatio, DateTime captureTime)
    {
        this.channels = channels;
        this.sampleCount = sampleCount;
        this.type = type;
        this.indices = indices;
        this.downSampleRatio = downSampleRatio;
        this.captureTime = captureTime;
    }

    /// <summary>
    /// Converts the counts of the channels that are on in the capturing model to volts, scaled by
    /// each channel's probe into its units.
    /// </summary>
    public static CaptureData FromBuffer(DataBuffer data, DataRequest request)
    {
        IDeviceModel model = data.DeviceModel;
        float[][] volts = new float[model.NumChannels][];
        for (int channel = 0; channel < volts.Length; channel++)
        {
            IChannelConfig config = model.ChannelConfig(channel);
            if (config.Enabled)
            {
                volts[channel] = new float[data.NumSamples];
                VoltageConverterFactory.CreateConverter(config, false).ToVolts(data.Channel(channel), volts[channel], (int)data.NumSamples);
                config.Probe.ScalingForCurrentLegacySetting.Scale(volts[channel]);
            }
        }
        CaptureData capture = new CaptureData(volts, data.NumSamples, request.Type, new IndexRange(data.StartIndex, data.StartIndex + data.NumSamples), request.DownSampleRatio, data.CaptureTime);
        capture.ports = new short[model.NumLogicAnalysers][];
        for (int port = 0; port < capture.ports.Length; port++)
        {
            if (model.LogicAnalyser(port).Enabled)
            {
                capture.ports[port] = new short[data.NumSamples];
                Array.Copy(data.Port(port), capture.ports[port], data.NumSamples);
            }
        }
        capture.SampleSeconds = model.SamplingConfig.CurrentSamplingInterval.TimeUnitsToMicroseconds() * 1e-6;
        return capture;
    }

    /// <summary>
    /// The interval the unit took the samples at, in seconds (0 when not known).
    /// </summary>
    public double SampleSeconds { get; set; }

    public DataRequestType Type
    {
        get { return type; }
    }

    public IIndexBuffer<uint> Indices
    {
        get { return indices; }
    }

    public uint DownSampleRatio
    {
        get { return downSampleRatio; }
    }

    public DateTime CaptureTime
    {
        get { return captureTime; }
    }

    public uint GetSampleCount()
    {
        return sampleCount;
    }

    public int NumChannels
    {
        get { return channels == null ? 0 : channels.Length; }
    }

    /// <summary>
    /// The channel's volts, or null when the channel was off.
    /// </summary>
    public float[] GetChannel(int channel)
    {
        return channels != null && channel < channels.Length ? channels[channel] : null;
    }

    public int NumPorts
    {
        get { return ports == null ? 0 : ports.Length; }
    }

    /// <summary>
    /// The port's values, or null when the port was off.
    /// </summary>
    public short[] GetPort(int port)
    {
        return ports != null && port < ports.Length ? ports[port] : null;
    }

    /// <summary>
    /// Whether this data answers a request of the same type, sample range and down-sampling.
    /// </summary>
    public bool a(DataRequestType type, IIndexBuffer<uint> indices, uint downSampleRatio)
    {
        return this.type == type && object.Equals(this.indices, indices) && this.downSampleRatio == downSampleRatio;
    }

    public void Dispose()
    {
        channels = null;
        ports = null;
    }
}
