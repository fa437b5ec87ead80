/// <summary>
/// PointerSelectTool's handling: a press-drag-release pans the graph through its drag handler.
/// </summary>
internal partial class PointerSelectTool
{
  /// <summary>
  /// Each move pans by the distance since the previous point.
  /// </summary>
  private void HandleAction(MouseToolBase.MouseAction action)
  {
    switch (action)
    {
      case MouseToolBase.MouseAction.Press:
        this.originPoint = this.anchorPoint;
        this.dragHandler.StartDrag(this.anchorPoint);
        break;
      case MouseToolBase.MouseAction.Move:
        this.dragHandler.MoveBy(this.OffsetFrom(this.anchorPoint));
        this.originPoint = this.anchorPoint;
        break;
      case MouseToolBase.MouseAction.Release:
        this.dragHandler.EndDrag();
        break;
      case MouseToolBase.MouseAction.Cancel:
        this.dragHandler.CancelDrag();
        break;
      case MouseToolBase.MouseAction.HitTest:
        this.resultIndex = this.dragHandler.GetDragCursor(this.anchorPoint);
        break;
    }
  }
}
