/*
 * Makes one column slot of a layout side into a background element that can be picked and dragged
 * to pan an axis. SelectAtPoint collects it when the point lies inside the slot bounds. A drag
 * runs StartDrag, then MoveBy any number of times, then EndDrag. StartDrag picks a panner for the
 * slot's first axis, MoveBy passes the vertical offset to it, and EndDrag commits the offset and
 * drops the panner.
 */
using Velbebex;
using Velbebex.GarraRio;
using Velbebex.GarraRio.Drawing;
using System;
using System.Drawing;

internal partial class LayoutColumnElement : IGraphicSelectable, IDraggable
{
    private readonly LayoutSide layoutSide;
    private readonly int columnNumber;
    /// <summary>
    /// Null outside a drag and when StartDrag found no series; MoveBy and EndDrag then do nothing.
    /// </summary>
    protected AxisPanner activePanner;
    private readonly ChartBase columnRenderer;
    private readonly AxisPainterFactory axisPanFactory;
    private readonly DrawingFactory gyt;

    public LayoutColumnElement(LayoutSide layoutSide, int columnNumber, DrawingFactory drawingFactory, ChartBase columnRenderer, AxisPainterFactory axisPanFactory)
    {
        this.layoutSide = layoutSide;
        this.columnRenderer = columnRenderer;
        this.axisPanFactory = axisPanFactory;
        this.gyt = drawingFactory;
        this.columnNumber = columnNumber;
    }

    public void SelectAtPoint(PointF point, ISelectionAccumulator selectionAccumulator)
    {
        // Uses this column's SlotBounds, so only points inside that rectangle select the element.
        if (this.layoutSide.SlotBounds(this.columnNumber).Contains(point))
        {
            selectionAccumulator.Collect(this);
        }
    }

    public void SetClip(Clipper clipper)
    {
        clipper.ClearClip();
    }

    public ZOrder Zorder
    {
        get
        {
            return ZOrder.Background;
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
            return false;
        }
    }

    public bool SelectableAtPoint(Point point)
    {
        return false;
    }

    public virtual void StartDrag(Point point)
    {
        LayoutElement element = this.layoutSide.SlotAt(this.columnNumber);
        // Only the first axis id is used. A slot with no axis ids throws when indexed at 0.
        Guid seriesId = element.AxisIds()[0];
        // An id missing from AxisTable(), or one that maps to a null series, leaves no panner.
        if (!this.layoutSide.AxisTable().ContainsKey(seriesId))
        {
            this.activePanner = null;
        }
        else
        {
            Series series = this.layoutSide.AxisTable()[seriesId];
            if (series != null)
            {
                this.activePanner = this.axisPanFactory.PaintFor(series);
            }
            else
            {
                this.activePanner = null;
            }
        }
    }

    public void MoveBy(SizeF offset)
    {
        if (this.activePanner != null)
        {
            // Only the vertical part of the offset pans; horizontal movement is ignored.
            this.activePanner.DragBy((double)offset.Height);
        }
    }

    public void EndDrag()
    {
        if (this.activePanner != null)
        {
            // Commit, then clear the panner, so a later MoveBy or EndDrag does nothing until the
            // next StartDrag.
            this.activePanner.CommitOffset();
            this.activePanner = null;
        }
    }

    public int GetDragCursor(Point location)
    {
        // Cursor 1 for every location, and the same while dragging.
        return 1;
    }

    public int GetDraggingCursor()
    {
        return this.GetDragCursor(Point.Empty);
    }

    public bool CanDrag
    {
        get
        {
            // Whether dragging is allowed is read from the layout side each time this property is
            // read.
            return this.layoutSide.AllowAdjustments();
        }
    }

    public bool UsePointerTool
    {
        get
        {
            return true;
        }
    }
}
