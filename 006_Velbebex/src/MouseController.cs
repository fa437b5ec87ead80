using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Drives the graph's mouse input: a left press takes hold of the draggable object under the
/// pointer, further presses while holding move it, the release lets it go.
/// </summary>
internal class MouseController : IDisposable
{
    private IPointSelectable selectable;
    private IDraggable dragging;
    private Point lastPoint;
    private bool active;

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
        if (dragging == null)
        {
            dragging = FindAt(input.Location);
            if (dragging != null)
            {
                dragging.StartDrag(input.Location);
            }
        }
        else
        {
            dragging.MoveBy(new SizeF(input.Location.X - lastPoint.X, input.Location.Y - lastPoint.Y));
        }
        lastPoint = input.Location;
    }

    public void HandleMouseUp(MouseEventDetails input)
    {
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
        FirstDraggable found = new FirstDraggable();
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

    private class FirstDraggable : ISelectionAccumulator
    {
        public IDraggable Item;

        public void Collect(object graphicObject)
        {
            IDraggable draggable = graphicObject as IDraggable;
            if (Item == null && draggable != null && draggable.CanDrag)
            {
                Item = draggable;
            }
        }
    }
}
