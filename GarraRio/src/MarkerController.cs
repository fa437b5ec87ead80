/*
 * Drives dragging of the trigger threshold marker on a graph. Drag deltas pass through
 * BoundsLimiter, which receives this class as the limit listener, so they are bounded by the
 * graph's inner area; the clamped delta moves the threshold line and a display update follows.
 * Positions are converted with ToAxisValue on the graph's horizontal transform and on the
 * transform of the series found through the line's series index. The helpers it owns are disposed
 * when the graph raises Disposed.
 */
using System;
using System.Drawing;

internal partial class MarkerController : ILimitListener
{
  private readonly CaptureWindow2 captureWindow;
  private readonly TriggerSettingsReader triggerSettings;
  private readonly LiveTriggerDragHandle marker;
  private readonly IGraphHost graphHost;
  private readonly AxisFinder axisFinder;
  private readonly MarkerOverlay overlay;
  private readonly ThresholdDragger primaryDragger;
  private float xOffset;
  private float yOffset;
  private readonly ThresholdDragger secondaryDragger;
  private readonly ThresholdDragger risingDragger;
  private readonly ThresholdDragger fallingDragger;
  private readonly ThresholdLine thresholdLine;

  /// <summary>
  /// The new instance is not returned or stored by the caller.
  /// </summary>
  public static void Create(CursorListBox viewportHost, CaptureWindow2 captureWindow, GraphView2 graphView)
  {
    new MarkerController(viewportHost, captureWindow, graphView);
  }

  private Series GetSeries()
  {
    Series series = (Series) null;

    // An index of -1 or below means no series, and that null then reaches GetPointTransformFor in
    // ToPixel.
    if (this.thresholdLine.GetSeriesIndex() > -1)
      series = this.axisFinder.FindAxisById(this.thresholdLine.GetSeriesIndex());

    return series;
  }

  /// <summary>
  /// Each owned helper is null-checked before disposal, and the handler unsubscribes itself from
  /// the sender, which must be a GraphView2.
  /// </summary>
  private void OnDisposed(object sender, EventArgs e)
  {
    if (this.marker != null)
      this.marker.Dispose();

    if (this.overlay != null)
      this.overlay.Dispose();

    if (this.primaryDragger != null)
      this.primaryDragger.Dispose();

    if (this.secondaryDragger != null)
      this.secondaryDragger.Dispose();

    if (this.risingDragger != null)
      this.risingDragger.Dispose();

    if (this.fallingDragger != null)
      this.fallingDragger.Dispose();

    ((GraphView2) sender).Disposed -= new EventHandler(this.OnDisposed);
  }

  private void MoveBy(SizeF delta)
  {
    // Resize deltas are ignored unless a drag is under way.
    if (!this.thresholdLine.IsDragging())
      return;

    PointF origin = this.thresholdLine.GetDragOrigin();
    // The inner-area XLimits and YLimits bound the delta, and the over-limit callbacks from
    // BoundsLimiter do nothing here.
    SizeF sizeF = BoundsLimiter.ClampToLimits(origin, delta, (ILimitListener) this);
    this.thresholdLine.Offset(sizeF);
    this.RequestDisplayUpdate();
  }

  private void ResetDrag()
  {
    // Rebuilds the offsets from the line's label position, resets the overlay and ends the drag;
    // CancelDrag does exactly this.
    PointF position = this.thresholdLine.GetLabelPosition();
    PointF pixel = this.ToPixel(position);
    this.SetOffsets(pixel.X, pixel.Y);
    this.overlay.Reset();
    this.thresholdLine.EndDrag();
  }

  private PointF ToPixel(PointF position)
  {
    return new PointF((float) this.graphHost.GetHorizontalTransform().ToAxisValue(position.X), (float) this.graphHost.GetPointTransformFor(this.GetSeries()).ToAxisValue(position.Y));
  }

  public PointF GetMarkerPosition()
  {
    return this.thresholdLine.GetLabelPosition();
  }

  /// <summary>
  /// Rounds the marker to whole pixels and pins it to the inner area's edges. Example: with Left
  /// 10, Top 20, Right 110 and Bottom 120, (130.4, 50.6) rounds to (130, 51); X is pinned to 110,
  /// and because Y lies strictly inside it becomes 52, so the result is (110, 52).
  /// </summary>
  private PointF ClampToInnerArea()
  {
    PointF pointPosition = this.GetMarkerPosition();
    Point point = new Point((int) Math.Round((double) pointPosition.X), (int) Math.Round((double) pointPosition.Y));

    if (point.X <= this.graphHost.InnerArea.Left)
    {
      Rectangle innerArea = this.graphHost.InnerArea;
      point.X = innerArea.Left;
    }
    else if (point.X >= this.graphHost.InnerArea.Right)
    {
      Rectangle innerArea = this.graphHost.InnerArea;
      point.X = innerArea.Right;

      if (point.Y > this.graphHost.InnerArea.Top && point.Y < this.graphHost.InnerArea.Bottom)
        ++point.Y;
    }

    if (point.Y <= this.graphHost.InnerArea.Top)
    {
      Rectangle innerArea = this.graphHost.InnerArea;
      point.Y = innerArea.Top;
    }
    else if (point.Y >= this.graphHost.InnerArea.Bottom)
    {
      Rectangle innerArea = this.graphHost.InnerArea;
      point.Y = innerArea.Bottom;

      if (point.X > this.graphHost.InnerArea.Left && point.X < this.graphHost.InnerArea.Right)
        ++point.X;
    }

    return (PointF) point;
  }

  /// <summary>
  /// The offsets come from the clamped current marker position before the marker moves to the new
  /// point.
  /// </summary>
  private void OnDragged(PointF pointPosition)
  {
    PointF pixel = this.ToPixel(this.ClampToInnerArea());
    this.SetOffsets(pixel.X, pixel.Y);
    this.MoveTo(pointPosition);
  }

  private void OnResized(SizeF delta)
  {
    this.MoveBy(delta);
  }

  private void CancelDrag()
  {
    this.ResetDrag();
  }

  private bool CanFinish()
  {
    if (!this.IsEnabled())
      return false;

    PointF position = this.ClampToInnerArea();

    // True only when enabled and the clamped position lies on an edge. Example: (50.2, 60) inside
    // the area above rounds to (50, 60), touches no edge and gives false. The one-pixel nudges
    // move only the other coordinate, so a pinned coordinate stays on its edge.
    return position.X == this.graphHost.InnerArea.Left || position.X == this.graphHost.InnerArea.Right || (position.Y == this.graphHost.InnerArea.Top || position.Y == this.graphHost.InnerArea.Bottom);
  }

  private bool CanCancel()
  {
    return this.IsEnabled();
  }

  private bool HasSeries()
  {
    return this.GetSeries() != null;
  }

  private void RequestDisplayUpdate()
  {
    this.graphHost.RequestDisplayUpdate();
  }

  /// <summary>
  /// Over-limit notifications are ignored; only the clamped delta matters.
  /// </summary>
  public void OverXLimit(float overValue)
  {
  }

  public void OverYLimit(float overValue)
  {
  }

  /// <summary>
  /// Rebuilt from the current inner area on every read, so the limits follow resizes.
  /// </summary>
  public IIndexBuffer<float> XLimits { get { return new ValueLimits<float>(this.graphHost.InnerArea.Left, this.graphHost.InnerArea.Right); } }

  public IIndexBuffer<float> YLimits { get { return new ValueLimits<float>(this.graphHost.InnerArea.Top, this.graphHost.InnerArea.Bottom); } }
}
