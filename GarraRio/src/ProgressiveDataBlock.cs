/// <summary>
/// The drawing of one block of a progressive acquisition, drawn over the data already shown.
/// </summary>
internal class ProgressiveDataBlock : IDrawable
{
    private readonly IDrawable block;

    public ProgressiveDataBlock(IDrawable block)
    {
        this.block = block;
    }

    public IDrawable Block
    {
        get { return block; }
    }

    public void SetCancel(FlagLatch jobInterruptFlag)
    {
        block.SetCancel(jobInterruptFlag);
    }

    public void Draw(GraphView graph, Series axisData)
    {
        block.Draw(graph, axisData);
    }

    public float MinimumTime
    {
        set { block.MinimumTime = value; }
    }

    public uint Buffer
    {
        get { return block.Buffer; }
    }
}
