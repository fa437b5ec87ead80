/*
 * Pointer tool that acts only when a zoom/pan handler is among the objects under the pointer: Load
 * keeps the first such handler and routes actions to HandleAction, and otherwise ignores them. The
 * hit-test result starts at 3.
 */
using System.Collections.Generic;

internal partial class PointerSelectTool : MouseToolBase
{
  private ZoomPanDragHandler dragHandler;

  public PointerSelectTool()
  {
    this.actionHandler = new MouseToolBase.ActionHandler(PointerSelectTool.IgnoreAction);
    this.resultIndex = 3;
  }

  internal override void Load(IEnumerable<object> objects)
  {
    this.actionHandler = new MouseToolBase.ActionHandler(PointerSelectTool.IgnoreAction);

    foreach (object obj in objects)
    {
      ZoomPanDragHandler handler = obj as ZoomPanDragHandler;

      if (handler != null)
      {
        // dragHandler is not cleared when a later load finds no handler, so the earlier handler
        // stays stored while actions are ignored.
        this.dragHandler = handler;
        this.actionHandler = new MouseToolBase.ActionHandler(this.HandleAction);
        break;
      }
    }
  }

  private static void IgnoreAction(MouseToolBase.MouseAction action)
  {
  }
}
