using System;
using System.Drawing;
using Velbebex.GarraRio.Drawing;

/// <summary>
/// The handle's state and the drag steps it hands on (its dragger's start, move and end).
/// </summary>
internal sealed partial class TriggerThresholdHandle
{
    private PointF myDisplayLocation;

    private bool myIsVisible;

    private float myThresholdValue;

    private bool myIsLocked;

    private bool myIsDragging;

    private readonly Action<Point> myOnDragStart;

    private readonly Action<SizeF> myOnDragMove;

    private readonly Action myOnDragEnd;

    public TriggerThresholdHandle(IGraphHost host, Action<Point> onDragStart, Action<SizeF> onDragMove, Action onDragEnd)
        : base(new Rectangle(-5, -5, 11, 11), host, ZOrder.AfterWaveforms)
    {
        myOnDragStart = onDragStart;
        myOnDragMove = onDragMove;
        myOnDragEnd = onDragEnd;
    }

    public void SetVisible(bool value)
    {
        myIsVisible = value;
    }

    /// <summary>
    /// Draws the handle, while it is shown, as the graph style's marker.
    /// </summary>
    public void Draw(Graphics graphics, TriangleMarker2 marker)
    {
        if (myIsVisible)
        {
            marker.Draw(graphics, myDisplayLocation);
        }
    }
}
