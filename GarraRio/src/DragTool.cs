/*
 * Mouse tool that chooses its action handler from the objects under the pointer. Load prefers the
 * first draggable object that can be dragged, which routes actions to HandleDragAction; failing
 * that, a zoom/pan handler routes them to HandleAction, and with neither present the actions are
 * ignored. The chosen object, or null, becomes the tooltip controller's highlight target.
 */
using System.Collections.Generic;

internal partial class DragTool : MouseToolBase
{
    private readonly ToolTipController toolTipController;
    private IDraggable draggable;
    private ChartToolTip toolTip;

    internal DragTool(ToolTipController adornmentHighlighter)
    {
        this.toolTip = new ChartToolTip();
        this.toolTipController = adornmentHighlighter;
        this.actionHandler = new MouseToolBase.ActionHandler(DragTool.IgnoreAction);
    }

    internal override void Load(IEnumerable<object> objects)
    {
        // Reset on every load, so a draggable or handler from an earlier load cannot survive.
        this.draggable = (IDraggable) null;
        this.actionHandler = new MouseToolBase.ActionHandler(DragTool.IgnoreAction);
        object tag = (object) null;

        foreach (object obj in objects)
        {
            ZoomPanDragHandler dragHandler = obj as ZoomPanDragHandler;

            // A zoom/pan handler does not end the scan, so a later draggable still wins. Example:
            // for [handler, draggable] the result is HandleDragAction with the draggable as tag,
            // and for [draggable, handler] the loop breaks at the draggable.
            if (dragHandler != null)
            {
                this.actionHandler = new MouseToolBase.ActionHandler(this.HandleAction);
                tag = obj;
            }
            else
            {
                IDraggable item = obj as IDraggable;

                // Draggables with CanDrag false are passed over, so they cannot take the handler.
                if (item != null && item.CanDrag)
                {
                    this.draggable = item;
                    this.actionHandler = new MouseToolBase.ActionHandler(this.HandleDragAction);
                    tag = obj;
                    break;
                }
            }
        }

        this.toolTipController.SetTarget(tag);
    }

    /// <summary>
    /// Zoom/pan handlers are excluded even if they also implement IDraggable, matching the priority
    /// Load uses.
    /// </summary>
    internal bool HasDraggableTarget(IEnumerable<object> objects)
    {
        foreach (object obj in objects)
        {
            if (!(obj is ZoomPanDragHandler) && obj is IDraggable && ((IDraggable) obj).CanDrag)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Same test as HasDraggableTarget, but it checks UsePointerTool instead of CanDrag.
    /// </summary>
    internal bool HasPointerTarget(IEnumerable<object> objects)
    {
        foreach (object obj in objects)
        {
            if (!(obj is ZoomPanDragHandler) && obj is IDraggable && ((IDraggable) obj).UsePointerTool)
                return true;
        }

        return false;
    }

    private static void IgnoreAction(MouseToolBase.MouseAction action)
    {
    }

    private static IInteractionService Interaction
    {
        get
        {
            return InteractionManager.GetInstance();
        }
    }
}
