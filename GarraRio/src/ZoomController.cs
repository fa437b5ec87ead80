/*
 * Zooms the X and Y graph transforms, clamped between 1 and the caps given at construction. The
 * zoom-at methods measure the point's distance from the plot-area centre as a percentage of the
 * plot size, divided by the old zoom. They then set the new zoom and move the offset by that
 * amount.
 */
using System;
using System.Drawing;

using Velbebex;

internal partial class ZoomController {
  private readonly AxisLayout axisLayout;
  private readonly float maxXZoom;
  private readonly float maxYZoom;
  private readonly GraphTransform yTransform;
  private readonly GraphTransform xTransform;

  public ZoomController(GraphTransform graphTransformY, GraphTransform graphTransformX, AxisLayout axisLayout, float maxXZoom, float maxYZoom) {
    yTransform = graphTransformY;
    xTransform = graphTransformX;
    this.axisLayout = axisLayout;
    this.maxXZoom = maxXZoom;
    this.maxYZoom = maxYZoom;
  }

  public void ZoomXAt(float x, double factor) {
    // Capped here and again in SetXZoom, which also keeps the zoom at 1 or more, so a factor below
    // 1 cannot zoom out past the full view.
    double zoom = Math.Min(xTransform.Zoom() * factor, maxXZoom);
    // The shift uses the zoom from before the change. A cursor 50 px right of centre on a 200 px
    // plot at zoom 1 gives 25, which is subtracted from the offset.
    double shift = OffsetFromCentreX(x) / axisLayout.PlotArea().Width * 100d / xTransform.Zoom();
    SetXZoom(zoom);
    xTransform.SetOffset(xTransform.Offset() - shift);
  }

  public void ZoomYAt(float y, double factor) {
    double zoom = Math.Min(yTransform.Zoom() * factor, maxYZoom);
    double shift = OffsetFromCentreY(y) / axisLayout.PlotArea().Height * 100d / yTransform.Zoom();
    SetYZoom(zoom);
    // OffsetFromCentreY is the centre minus y, positive above the centre, so here the shift is
    // added instead of subtracted.
    yTransform.SetOffset(yTransform.Offset() + shift);
  }

  public double XZoom() {
    return xTransform.Zoom();
  }

  public double YZoom() {
    return yTransform.Zoom();
  }

  /// <summary>
  /// Returns the zoom the transform holds after clamping to between 1 and the cap, which may differ
  /// from the requested value.
  /// </summary>
  public double SetXZoom(double zoom) {
    zoom = Math.Min(maxXZoom, zoom);
    xTransform.SetZoom(Math.Max(1, zoom));
    return xTransform.Zoom();
  }

  public double SetYZoom(double zoom) {
    zoom = Math.Min(maxYZoom, zoom);
    yTransform.SetZoom(Math.Max(1, zoom));
    return yTransform.Zoom();
  }

  private float OffsetFromCentreX(float x) {
    return x - Centre().X;
  }

  private float OffsetFromCentreY(float y) {
    return Centre().Y - y;
  }

  /// <summary>
  /// Read from the layout on each call, so it follows changes to the plot area.
  /// </summary>
  private PointF Centre() {
    RectangleF bounds = axisLayout.PlotArea();
    return new PointF(bounds.Width / 2 + bounds.Left, bounds.Height / 2 + bounds.Top);
  }

  public float MaxXZoom() {
    return maxXZoom;
  }

  public float MaxYZoom() {
    return maxYZoom;
  }
}
