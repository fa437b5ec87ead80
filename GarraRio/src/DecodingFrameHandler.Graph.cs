/// <summary>
/// The graph whose serial decoding caches the handler feeds.
/// </summary>
partial class DecodingFrameHandler
{
    private readonly GraphView2 _graph;
}
