internal partial class ResultDrawable : IDrawable
{
    private IIndexBuffer<int> indices;

    private readonly ChannelResult result;

    /// <summary>
    /// Indices and values are captured once at construction.
    /// </summary>
    public ResultDrawable(ChannelResult data)
    {
        result = data;
        indices = result.Indices;
        values = result.GetValues();
    }

    /// <summary>
    /// Cancellation is ignored.
    /// </summary>
    public void SetCancel(FlagLatch jobInterruptFlag)
    {
    }

    public uint Buffer
    {
        get
        {
            return result.BufferIndex;
        }
    }
}
