/// <summary>
/// A channel's samples plotted against another channel's samples in place of time (the X channel
/// and the capture are those the values were read for).
/// </summary>
internal class ScaledChannelResult : IBufferIndexSet
{
    private readonly ChannelResult xData;
    private readonly ChannelResult yData;

    public ScaledChannelResult(ChannelResult xData, ChannelResult yData, Channel2 xChannel, object capture)
    {
        this.xData = xData;
        this.yData = yData;
    }

    public float[] GetXValues()
    {
        return xData.GetValues();
    }

    public float[] GetYValues()
    {
        return yData.GetValues();
    }

    public IIndexBuffer<int> Indices
    {
        get { return yData.Indices; }
    }

    public uint BufferIndex
    {
        get { return yData.BufferIndex; }
    }

    public IBufferIndexSet Copy(IIndexBuffer<int> indices)
    {
        return new ScaledChannelResult((ChannelResult)xData.Copy(indices), (ChannelResult)yData.Copy(indices), null, null);
    }
}
