using System;
using System.Drawing;

/// <summary>
/// The handle's providers and drag steps, set by its owner (the trigger marker's MarkerController).
/// </summary>
internal partial class LiveTriggerDragHandle : IDisposable
{
    private readonly BitmapFactory.SpriteKind spriteKind;
    private Func<PointF> locationProvider;
    private Func<Series> axisDataProvider;
    private Action<Point> dragStarted;
    private Action<SizeF> dragMoved;
    private Action dragEnded;
    private bool isVisible;
    private bool isDragging;

    public void SetLocationProvider(Func<PointF> provider)
    {
        locationProvider = provider;
    }

    public void SetAxisDataProvider(Func<Series> provider)
    {
        axisDataProvider = provider;
    }

    public void SetDragHandlers(Action<Point> started, Action<SizeF> moved, Action ended)
    {
        dragStarted = started;
        dragMoved = moved;
        dragEnded = ended;
    }

    public void SetVisible(bool visible)
    {
        isVisible = visible;
    }

    /// <summary>
    /// A disposed handle is hidden and hands on no more drags.
    /// </summary>
    public void Dispose()
    {
        isVisible = false;
        isDragging = false;
        dragStarted = null;
        dragMoved = null;
        dragEnded = null;
    }
}
