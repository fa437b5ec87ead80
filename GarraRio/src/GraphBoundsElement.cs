/*
 * Graph element for the plot area's bounds. Bounds and grid-line values go straight to the
 * PlotFrame, and clipping is cleared rather than set. Selecting at any point hands the accumulator
 * a painter made by the graph.
 */
using Velbebex.GarraRio.Drawing;
using System.Drawing;

internal partial class GraphBoundsElement : IGraphicSelectable
{
    private readonly GraphView graph;
    private readonly PlotFrame plotArea;

    public GraphBoundsElement(PlotFrame plotArea, GraphView graph)
    {
        this.plotArea = plotArea;
        this.graph = graph;
    }

    public void SelectAtPoint(PointF point, ISelectionAccumulator selectionAccumulator)
    {
        // Selection at any point collects a painter from the graph, not this element.
        selectionAccumulator.Collect(this.graph.CreatePainter());
    }

    /// <summary>
    /// Clearing rather than setting the clip leaves this element's drawing unlimited, unlike
    /// data-set elements, which set it.
    /// </summary>
    public void SetClip(Clipper clipper)
    {
        clipper.ClearClip();
    }

    public ZOrder Zorder
    {
        get
        {
            // Zero sorts this element with the lowest z order.
            return 0;
        }
    }

    public bool NeedsRecreate
    {
        get
        {
            return false;
        }
    }

    public bool NeedsComplete
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// This returns false even though SelectAtPoint collects a painter at any point.
    /// </summary>
    public bool SelectableAtPoint(Point point)
    {
        return false;
    }

    public RectangleF GetBounds()
    {
        return this.plotArea.Bounds();
    }

    public void SetBounds(RectangleF bounds)
    {
        this.plotArea.SetBounds(bounds);
    }

    /// <summary>
    /// The values become the plot frame's grid lines; the bounds rectangle itself is left
    /// unchanged.
    /// </summary>
    public void SetBoundsValues(float[] values)
    {
        this.plotArea.SetGridLines(values);
    }
}
