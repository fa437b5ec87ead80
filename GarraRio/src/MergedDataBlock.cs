/// <summary>
/// A series' first data with the newest progressive block drawn over it.
/// </summary>
internal class MergedDataBlock : IDrawable
{
    private readonly IDrawable source;
    private readonly IDrawable block;

    public MergedDataBlock(IDrawable source, IDrawable block)
    {
        this.source = source;
        this.block = block;
    }

    /// <summary>
    /// The first data alone, without the progressive block.
    /// </summary>
    public IDrawable Source
    {
        get { return source; }
    }

    /// <summary>
    /// Both parts get the same flag, so a single interrupt stops both.
    /// </summary>
    public void SetCancel(FlagLatch jobInterruptFlag)
    {
        source.SetCancel(jobInterruptFlag);
        block.SetCancel(jobInterruptFlag);
    }

    public void Draw(GraphView graph, Series axisData)
    {
        // The source is drawn first, so the block is painted over it.
        source.Draw(graph, axisData);
        block.Draw(graph, axisData);
    }

    public float MinimumTime
    {
        // Write-only; the value goes to both parts.
        set
        {
            source.MinimumTime = value;
            block.MinimumTime = value;
        }
    }

    public uint Buffer
    {
        // Buffer comes from the block only, never from the source.
        get { return block.Buffer; }
    }
}
