using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Drives the graph's mouse input: a left press takes hold of the draggable object under the
/// pointer, further presses while holding move it, the release lets it go. The zoom tools change
/// what the press does: pan only, zoom about the point, or draw a zoom box.
/// </summary>
internal class MouseController : IDisposable
{
    internal enum Tool { Select, Drag, Zoom, Marquee }

    private IPointSelectable selectable;
    private IDraggable dragging;
    private Point lastPoint;
    private bool active;
    private bool pressed;
    private Tool tool;
    private double zoomFactor;
    private MarqueeZoom marquee;
    private Point marqueeStart;

    /// <summary> Raised with the graph about to be zoomed by a press </summary>
    public event Action<GraphView> Zooming;

    public void SetTool(Tool value, double factor)
    {
        EndDrag();
        tool = value;
        zoomFactor = factor;
    }

    public void Activate()
    {
        active = true;
    }

    public void Deactivate()
    {
        EndDrag();
        active = false;
    }

    public void SetSelectable(IPointSelectable value)
    {
        EndDrag();
        selectable = value;
    }

    public void HandleMouseDown(MouseEventDetails input)
    {
        if (!active || input.Button != MouseButtons.Left)
        {
            return;
        }
        if (!pressed)
        {
            pressed = true;
            Press(input.Location);
        }
        else if (marquee != null)
        {
            marquee.Track(new Size(input.Location.X - marqueeStart.X, input.Location.Y - marqueeStart.Y));
        }
        else if (dragging != null)
        {
            dragging.MoveBy(new SizeF(input.Location.X - lastPoint.X, input.Location.Y - lastPoint.Y));
        }
        lastPoint = input.Location;
    }

    private void Press(Point point)
    {
        GraphController graph = ChartContext.Instance.Model;
        if (tool == Tool.Marquee)
        {
            if (graph != null)
            {
                RaiseZooming(graph.GraphView);
                marquee = graph.GraphView.CreateDrawer();
                marqueeStart = point;
                marquee.Begin(point);
            }
            return;
        }
        dragging = FindAt(point);
        if (dragging != null && tool == Tool.Zoom)
        {
            if (graph != null)
            {
                RaiseZooming(graph.GraphView);
            }
            ((ZoomPanDragHandler)dragging).ZoomAtPoint(point, zoomFactor);
            dragging = null;
        }
        else if (dragging != null)
        {
            dragging.StartDrag(point);
        }
    }

    private void RaiseZooming(GraphView graph)
    {
        if (Zooming != null)
        {
            Zooming(graph);
        }
    }

    public void HandleMouseUp(MouseEventDetails input)
    {
        pressed = false;
        if (marquee != null)
        {
            marquee.Finish();
            marquee = null;
        }
        if (dragging != null)
        {
            dragging.MoveBy(new SizeF(input.Location.X - lastPoint.X, input.Location.Y - lastPoint.Y));
        }
        EndDrag();
    }

    /// <summary>
    /// True when nothing draggable lies under the pointer, so the caller shows its views menu.
    /// </summary>
    public bool HandleRightClick(MouseEventDetails input)
    {
        EndDrag();
        return FindAt(input.Location) == null;
    }

    private IDraggable FindAt(Point point)
    {
        if (selectable == null)
        {
            return null;
        }
        TopDraggable found = new TopDraggable();
        found.GraphOnly = tool != Tool.Select;
        selectable.SelectObjectsAtPoint(point, found);
        return found.Item;
    }

    private void EndDrag()
    {
        if (dragging != null)
        {
            dragging.EndDrag();
            dragging = null;
        }
    }

    public void Dispose()
    {
        EndDrag();
        selectable = null;
    }

    private class TopDraggable : ISelectionAccumulator
    {
        public IDraggable Item;
        public bool GraphOnly;

        public void Collect(object graphicObject)
        {
            IDraggable draggable = graphicObject as IDraggable;
            // Elements are hit in z order, so the last one collected lies on top (a ruler over the graph).
            if (draggable != null && draggable.CanDrag && (!GraphOnly || draggable is ZoomPanDragHandler))
            {
                Item = draggable;
            }
        }
    }
}
