using System.Drawing;
using Velbebex.GarraRio.Drawing;

/// <summary>
/// Builds the trigger's threshold line with its four handle draggers and the draggable trigger
/// marker, and keeps the handles on the line at each redraw.
/// </summary>
internal partial class MarkerController
{
  private SizeF dragged;

  private MarkerController(CursorListBox featuresListBox, CaptureWindow2 captureWindow, GraphView2 graphView)
  {
    this.captureWindow = captureWindow;
    this.triggerSettings = new TriggerSettingsReader(captureWindow);
    this.graphHost = graphView.GetData().GetHost();
    this.axisFinder = new AxisFinder(graphView.GetData());
    ThresholdStrategy upper = new ThresholdStrategy(ThresholdStrategy.ThresholdType.Threshold);
    ThresholdStrategy lower = new ThresholdStrategy(ThresholdStrategy.ThresholdType.LowerThreshold);
    ThresholdStrategy rising = new ThresholdStrategy(ThresholdStrategy.ThresholdType.RisingHysteresis);
    ThresholdStrategy falling = new ThresholdStrategy(ThresholdStrategy.ThresholdType.FallingHysteresis);
    this.thresholdLine = new ThresholdLine(this.triggerSettings, upper, lower, rising, falling, this.graphHost, this.axisFinder, graphView);
    this.primaryDragger = this.CreateDragger(upper);
    this.secondaryDragger = this.CreateDragger(lower);
    this.risingDragger = this.CreateDragger(rising);
    this.fallingDragger = this.CreateDragger(falling);
    this.marker = new LiveTriggerDragHandle(new Rectangle(-5, -5, 11, 11), this.graphHost, ZOrder.AfterWaveforms, BitmapFactory.SpriteKind.TriggerMarker);
    this.marker.SetLocationProvider(this.ClampToInnerArea);
    this.marker.SetAxisDataProvider(this.GetSeries);
    // The marker moves by steps; the line takes the offset from the drag's start.
    this.marker.SetDragHandlers(p => { this.dragged = SizeF.Empty; this.OnDragged(p); }, step => this.OnResized(this.dragged += step), this.ResetDrag);
    this.overlay = new MarkerOverlay(this.graphHost);
    graphView.GetData().GetSurface().AddEditor(this.marker);
    graphView.GetData().GetSurface().AddEditor(this.overlay);
    // Handles after (over) the marker: at a single level both sit on one point, and the handle sets it.
    foreach (ThresholdDragger dragger in new[] { this.primaryDragger, this.secondaryDragger, this.risingDragger, this.fallingDragger })
      graphView.GetData().GetSurface().AddEditor(dragger.Handle);
    graphView.GetData().AddRenderedHandler(this.OnRendered);
    graphView.Disposed += this.OnDisposed;
  }

  private ThresholdDragger CreateDragger(ThresholdStrategy strategy)
  {
    ThresholdDragger dragger = new ThresholdDragger(this.triggerSettings, this.graphHost, this.axisFinder, this);
    dragger.SetStrategy(strategy);
    dragger.SetThresholdLine(this.thresholdLine);
    return dragger;
  }

  /// <summary>
  /// The marker shows while the trigger source's trace is on the graph with its axis visible.
  /// </summary>
  private bool IsEnabled()
  {
    return this.HasSeries() && this.graphHost.IsVerticalAxisVisible(this.GetSeries());
  }

  /// <summary>
  /// The marker's position in axis values (time, level).
  /// </summary>
  private void SetOffsets(float x, float y)
  {
    this.xOffset = x;
    this.yOffset = y;
  }

  /// <summary>
  /// Starts moving the whole line; the overlay marks where the drag was taken up.
  /// </summary>
  private void MoveTo(PointF pointPosition)
  {
    this.thresholdLine.BeginDrag();
    this.overlay.MoveTo(pointPosition);
    this.RequestDisplayUpdate();
  }

  private void OnRendered()
  {
    this.marker.SetVisible(this.IsEnabled());
    this.primaryDragger.Update();
    this.secondaryDragger.Update();
    this.risingDragger.Update();
    this.fallingDragger.Update();
  }
}
