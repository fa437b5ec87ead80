/*
 * Base for the mouse tools: each input method stores its point in anchorPoint and hands a
 * MouseAction to the actionHandler delegate that derived classes set in their constructors and in
 * Load. HitTestAt returns resultIndex after the handler has processed the HitTest action.
 */
using System.Collections.Generic;
using System.Drawing;

internal abstract partial class MouseToolBase
{
    protected Point anchorPoint;
    protected int resultIndex;
    protected Point originPoint;

    internal abstract void Load(IEnumerable<object> objects);

    public void StartAt(Point point)
    {
        this.anchorPoint = point;
        // The delegate is invoked without a null check, so a handler must be set before any input
        // call.
        this.actionHandler.Invoke(MouseAction.Press);
    }

    public void MoveTo(Point point)
    {
        this.anchorPoint = point;
        this.actionHandler.Invoke(MouseAction.Move);
    }

    public void ReleaseAt(Point point)
    {
        this.anchorPoint = point;
        this.actionHandler.Invoke(MouseAction.Release);
    }

    /// <summary>
    /// Cancel keeps the last anchorPoint, since no point is passed.
    /// </summary>
    public void Cancel()
    {
        this.actionHandler.Invoke(MouseAction.Cancel);
    }

    public int HitTestAt(Point point)
    {
        this.anchorPoint = point;
        this.actionHandler.Invoke(MouseAction.HitTest);
        return this.resultIndex;
    }

    /// <summary>
    /// Example: origin (10, 5) and point (14, 2) give a size of (4, -3).
    /// </summary>
    protected Size OffsetFrom(Point point)
    {
        return new Size(point.X - this.originPoint.X, point.Y - this.originPoint.Y);
    }

    protected MouseToolBase()
    {
    }
}
