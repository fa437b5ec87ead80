using System;

/// <summary>
/// Samples of a capture by channel, in ADC counts, from StartIndex; and by logic analyser port, one
/// value a sample whose bit n is the port's input n.
/// </summary>
public class DataBuffer
{
    private readonly IDeviceModel deviceModel;
    private readonly uint startIndex;
    private readonly short[][] values;
    private readonly short[][] ports;
    private uint numSamples;

    public DataBuffer(IDeviceModel deviceModel, uint startIndex, uint count)
    {
        this.deviceModel = deviceModel;
        this.startIndex = startIndex;
        values = new short[deviceModel.NumChannels][];
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = new short[count];
        }
        ports = new short[deviceModel.NumLogicAnalysers][];
        for (int i = 0; i < ports.Length; i++)
        {
            ports[i] = new short[count];
        }
    }

    public IDeviceModel DeviceModel
    {
        get { return deviceModel; }
    }

    public uint StartIndex
    {
        get { return startIndex; }
    }

    public uint Capacity
    {
        get { return values.Length == 0 ? 0 : (uint)values[0].Length; }
    }

    /// <summary>
    /// How many samples of each channel are filled.
    /// </summary>
    public uint NumSamples
    {
        get { return numSamples; }
        set { numSamples = Math.Min(value, Capacity); }
    }

    public DateTime CaptureTime { get; set; }

    public short[] Channel(int channel)
    {
        return values[channel];
    }

    public short[] Port(int port)
    {
        return ports[port];
    }
}

/// <summary>
/// Which samples of a capture to deliver.
/// </summary>
public class DataRequest
{
    private readonly uint startSample;
    private readonly uint count;
    private readonly uint downSampleRatio;
    private readonly DataRequestType type;

    public DataRequest(uint startSample, uint count, uint downSampleRatio, DataRequestType type)
    {
        this.startSample = startSample;
        this.count = count;
        this.downSampleRatio = Math.Max(downSampleRatio, 1);
        this.type = type;
    }

    public uint StartSample
    {
        get { return startSample; }
    }

    public uint Count
    {
        get { return count; }
    }

    public uint DownSampleRatio
    {
        get { return downSampleRatio; }
    }

    public DataRequestType Type
    {
        get { return type; }
    }
}

/// <summary>
/// Delivery of requested data.
/// </summary>
public static class DataDelivery
{
    public delegate void DataCallback(DataBuffer data);
}
