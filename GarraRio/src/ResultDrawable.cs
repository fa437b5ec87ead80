internal partial class ResultDrawable : IDrawable
{
    private IIndexBuffer<int> indices;

    private readonly ChannelResult result;

    /// <summary>
    /// Indices and values are captured once at construction; x values (an XY view's) take the
    /// indices' place on the horizontal axis.
    /// </summary>
    public ResultDrawable(ChannelResult data, float[] xValues = null)
    {
        result = data;
        indices = result.Indices;
        values = result.GetValues();
        this.xValues = xValues;
    }

    /// <summary>
    /// Cancellation is ignored.
    /// </summary>
    public void SetCancel(FlagLatch jobInterruptFlag)
    {
    }

    public ChannelResult Result
    {
        get
        {
            return result;
        }
    }

    public uint Buffer
    {
        get
        {
            return result.BufferIndex;
        }
    }
}
