/// <summary>
/// A block of collected samples by channel: minimum, maximum and average values from Offset.
/// </summary>
public class CompletedBuffers : ISourceBuffers
{
    private readonly short[][] minValues;
    private readonly short[][] maxValues;
    private readonly short[][] averageValues;
    private int offset;

    public CompletedBuffers(short[][] minValues, short[][] maxValues, short[][] averageValues, int offset)
    {
        this.minValues = minValues;
        this.maxValues = maxValues;
        this.averageValues = averageValues;
        this.offset = offset;
    }

    public void SetSourceOffset(int offset)
    {
        this.offset = offset;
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

    public int Offset
    {
        get { return offset; }
    }
}

/// <summary>
/// Collected samples without aggregation: the minimum values stand for the averages too.
/// </summary>
public class VelbebexDataBufferCollection : CompletedBuffers
{
    public VelbebexDataBufferCollection(short[][] minValues, short[][] maxValues, int offset)
        : base(minValues, maxValues, minValues, offset)
    {
    }
}
