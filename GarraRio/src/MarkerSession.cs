/// <summary>
/// The rulers' session over a view's capture: the capture control it follows, drawn by the graph's
/// drawing factory on its host.
/// </summary>
internal class MarkerSession
{
    private readonly CaptureControl capture;
    private readonly DrawingFactory factory;
    private readonly IGraphHost host;

    public MarkerSession(CaptureControl capture, DrawingFactory factory, IGraphHost host)
    {
        this.capture = capture;
        this.factory = factory;
        this.host = host;
    }
}
