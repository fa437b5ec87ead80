/*
 * A time-axis marker: as a vertical ruler it sits at an x position that the host's horizontal
 * transform maps to and from an axis value, and while it is not placed it is drawn as an indicator
 * below the plot. PositionAtValue converts values to pixels and CalculateValue converts pixels
 * back to values. The visible limits, snapping, normalising and real values all come from the time
 * axis's view. Dragging an indicator upward past switchThreshold makes it a ruler, and moving past
 * the x limit starts a drag back.
 */
using System;
using System.Drawing;

/// <summary>
/// Marker moving along the time axis
/// </summary>
internal sealed class TimeMarker : AxisSample
{
    internal TimeMarker(IGraphHost control, MarkerGroup markersModel, MarkerPair markerPair)
        : base(control, markersModel, markerPair)
    {
    }

    private TimeMarker(TimeMarker copyFrom, MarkerGroup markersModel)
        : base(copyFrom, markersModel)
    {
    }

    private AxisView View
    {
        get { return Host.AxisSet.TimeAxis().AxisView; }
    }

    /// <summary>
    /// An unplaced marker ignores pos and stays at its indicator; a placed one is anchored at x =
    /// pos on the top edge of the plot.
    /// </summary>
    protected override PointF OrientedLocation(float pos)
    {
        if (!isPlaced)
        {
            return IndicatorPosition();
        }
        return new PointF(pos, Host.AxisLayout.PlotArea().Top);
    }

    protected override float PositionAtValue(double value)
    {
        return Host.GetHorizontalTransform().ToPixel(value);
    }

    /// <summary>
    /// The indicators of the time rulers sit below the plot, at its left.
    /// </summary>
    protected override Point IndicatorPosition()
    {
        RectangleF plot = Host.AxisLayout.PlotArea();
        // IndicatorX is taken relative to the inner area and shifted to the plot: IndicatorX 50,
        // inner left 10 and plot left 40 give x = 80, with y on the plot's bottom edge.
        return Point.Round(new PointF(IndicatorX() - Host.InnerArea.Left + plot.Left, plot.Bottom));
    }

    protected override double MaxVisible
    {
        get { return View.VisibleRange.Maximum; }
    }

    protected override double MinVisible
    {
        get { return View.VisibleRange.Minimum; }
    }

    protected override SizeF CalculateOffsetManually(double value)
    {
        // The offset is the pixel distance from the current value to the normalised target, and it
        // is horizontal only.
        float offset = PositionAtValue(NormalisedVal(value)) - PositionAtValue(currentValue);
        return new SizeF(offset, 0f);
    }

    protected override PointF GetDragStartPoint()
    {
        return new PointF(MarkerPosition, IndicatorPosition().Y);
    }

    public override ILocationProvider GetToolTipLocation()
    {
        RectangleF plot = Host.AxisLayout.PlotArea();
        // A placed ruler's x is clamped to the plot's left and right edges so the tooltip stays
        // over the plot; the y of 0 goes with LocationSpec.X.
        float x = isPlaced ? Math.Max(plot.Left, Math.Min(plot.Right, MarkerPosition)) : IndicatorPosition().X;
        return new SpecifiedPoint(Point.Round(new PointF(x, 0f)), LocationSpec.X);
    }

    protected override double QuantiseValue(double value)
    {
        return View.SnapToTickStep(value);
    }

    protected override string TraceName
    {
        get { return "Time"; }
    }

    protected override double RealValue
    {
        // currentValue is converted through the visible range into the value reported as real.
        get { return View.VisibleRange.ToRealValue(currentValue); }
    }

    protected override string FormatUsing(AxisLabelFormatter formatter, double value)
    {
        return formatter.FormatValue(value);
    }

    protected override float MoveToIndicatorPosition()
    {
        return Host.AxisLayout.PlotArea().Left;
    }

    public override int GetDragCursor(Point location)
    {
        return 4;
    }

    protected override double CalculateValue(PointF location)
    {
        return Host.GetHorizontalTransform().ToAxisValue(location.X);
    }

    protected override double NormalisedVal(double value)
    {
        return View.VisibleRange.Normalise(value);
    }

    /// <summary>
    /// An indicator below the plot becomes a ruler when dragged up onto it.
    /// </summary>
    protected override bool IsSwitchFromIndicatorToMarker(SizeF offset)
    {
        // Screen y grows downward, so an upward drag has a negative height: with threshold 10, a
        // move 15 pixels up gives 15 > 10 and switches.
        return -offset.Height > switchThreshold;
    }

    public override void OverXLimit(float overValue)
    {
        BeginDragBack(overValue);
    }

    protected override int CalculateDragBackOnDistance(float overValue)
    {
        // For example, a width of 500 and overValue 20.4 (rounded to 20) give 480.
        return (int)(Host.InnerArea.Width - Math.Round((double)overValue));
    }

    public override AxisSample CopyToNewModel(MarkerGroup markersModel)
    {
        return new TimeMarker(this, markersModel);
    }
}
