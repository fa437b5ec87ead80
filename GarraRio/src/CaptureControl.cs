/// <summary>
/// A view's capture of its selected channel over a range of buffers (start to end). The pending
/// buffer is the last of the range; it may be committed once the capture has stopped. Fit brings
/// the graph back to its whole view.
/// </summary>
internal class CaptureControl
{
    private readonly GraphView graph;
    private ITestRunner buffers;
    private bool capturing;
    private int bufferStart;
    private int bufferEnd;

    public CaptureControl(GraphView graph)
    {
        this.graph = graph;
    }

    public void Start()
    {
        capturing = true;
    }

    public void Stop()
    {
        capturing = false;
    }

    public bool IsCapturing()
    {
        return capturing;
    }

    public void SetBufferStart(int index)
    {
        bufferStart = index;
    }

    public void SetBufferEnd(int index)
    {
        bufferEnd = index;
    }

    /// <summary>
    /// The test run over the captured buffers; null while none runs.
    /// </summary>
    public ITestRunner GetBuffers()
    {
        return buffers;
    }

    public bool CanCommit()
    {
        return !capturing && bufferEnd >= bufferStart;
    }

    public int GetPendingIndex()
    {
        return bufferEnd;
    }

    public void Fit()
    {
        graph.ResetView();
    }
}
