/*
 * A chart graphic the user can drag, whose position and visibility come from the locationProvider
 * delegate and isVisible field, and whose drag gestures are forwarded to optional callbacks.
 * StartDrag sets isDragging, then calls dragStarted and logs. MoveBy and EndDrag forward only
 * while that flag is set, so they do nothing unless StartDrag came first. EndDrag calls dragEnded
 * before clearing the flag.
 */
using System.Diagnostics;
using System.Drawing;
using Velbebex.GarraRio.Drawing;

/// <summary>
/// Draggable handle for the live trigger position
/// </summary>
internal partial class LiveTriggerDragHandle : GraphicBase, IDraggable
{
    internal LiveTriggerDragHandle(Rectangle hotspot, IGraphHost control, ZOrder zOrder, BitmapFactory.SpriteKind spriteId)
        : base(hotspot, control, zOrder)
    {
        spriteKind = spriteId;
    }

    protected override Series ControllingAxisData
    {
        get { return axisDataProvider(); }
    }

    protected override bool DoGetVisibility()
    {
        return isVisible;
    }

    protected override PointF DoGetScreenLocation()
    {
        if (locationProvider != null)
        {
            return locationProvider();
        }

        // With no location provider the handle reports the origin.
        return PointF.Empty;
    }

    public void StartDrag(Point point)
    {
        isDragging = true;
        if (dragStarted != null)
        {
            dragStarted(point);
        }

        Log.Write(TraceLevel.Info, "LiveTrigger drag start");
    }

    public void MoveBy(SizeF offset)
    {
        if (isDragging && dragMoved != null)
        {
            dragMoved(offset);
        }
    }

    public void EndDrag()
    {
        if (isDragging)
        {
            if (dragEnded != null)
            {
                dragEnded();
            }

            isDragging = false;
        }
    }

    /// <summary>
    /// Returns cursor id 0 whatever the location; GetDraggingCursor reuses this value.
    /// </summary>
    public int GetDragCursor(Point location)
    {
        return 0;
    }

    public int GetDraggingCursor()
    {
        return GetDragCursor(Point.Empty);
    }

    public bool CanDrag
    {
        get { return true; }
    }

    public bool UsePointerTool
    {
        get { return true; }
    }

    public override void SelectAtPoint(PointF point, ISelectionAccumulator selectionAccumulator)
    {
        if (IsNearPoint(point))
        {
            selectionAccumulator.Collect(this);
        }
    }

    public override void SetClip(Clipper clipper)
    {
        clipper.SetClip();
    }
}
