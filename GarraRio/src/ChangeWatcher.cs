using System.Drawing;
using Velbebex.GarraRio.Drawing;

/// <summary>
/// Sits on the graph surface with the rulers and tells the marker group when the plot area has
/// moved or resized, so the ruler readings are refreshed.
/// </summary>
internal class ChangeWatcher : IGraphicSelectable
{
    private readonly AxisLayout layout;
    private readonly GraphSurface surface;
    private readonly MarkerGroup markers;
    private RectangleF lastArea;

    public ChangeWatcher(AxisLayout layout, GraphSurface surface, MarkerGroup markers)
    {
        this.layout = layout;
        this.surface = surface;
        this.markers = markers;
    }

    public void SelectAtPoint(PointF point, ISelectionAccumulator selectionAccumulator)
    {
    }

    /// <summary>
    /// Called on every draw; a changed plot area raises the group's change and a repaint.
    /// </summary>
    public void SetClip(Clipper clipper)
    {
        clipper.ClearClip();
        RectangleF area = layout.PlotArea();
        if (area != lastArea)
        {
            lastArea = area;
            markers.RaiseChanged();
            surface.Repaint();
        }
    }

    public ZOrder Zorder
    {
        get { return ZOrder.Background; }
    }

    public bool NeedsRecreate
    {
        get { return false; }
    }

    public bool NeedsComplete
    {
        get { return false; }
    }

    public bool SelectableAtPoint(Point point)
    {
        return false;
    }
}
