using System.Drawing;

/// <summary>
/// The one axis column of a graph that shares its time axis with a sibling: a drag pans the
/// graph's first axis.
/// </summary>
internal class SharedAxisElement : LayoutColumnElement
{
    private readonly GraphView graph;

    public SharedAxisElement(LayoutSide layoutSide, int columnNumber, DrawingFactory drawingFactory, ChartBase columnRenderer, GraphView graph)
        : base(layoutSide, columnNumber, drawingFactory, columnRenderer, null)
    {
        this.graph = graph;
    }

    public override void StartDrag(Point point)
    {
        this.activePanner = graph.GetPanner();
    }
}
