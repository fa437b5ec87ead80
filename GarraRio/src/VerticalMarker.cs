/*
 * Places a marker on a vertical axis. Every conversion between values and pixels goes through the
 * host's transform or axis renderer for the stored axisData series, and only the y coordinate
 * moves. While not placed, the marker sits at an indicator at the top of that axis's layout view.
 * A downward drag past switchThreshold turns it into a placed marker. Pixel positions, visible
 * range and snapping are looked up on each call, so they follow later zoom or layout changes.
 */
using System;
using System.Drawing;

/// <summary>
/// Marker moving along a vertical axis
/// </summary>
internal sealed partial class VerticalMarker : AxisSample
{
    internal VerticalMarker(IGraphHost control, MarkerGroup markersModel, Series axisData, MarkerPair markerPair)
        : base(control, markersModel, markerPair)
    {
        this.axisData = axisData;
    }

    /// <summary>
    /// Used by CopyToNewModel. The copy shares the source marker's axis series and moves to the new
    /// marker group.
    /// </summary>
    private VerticalMarker(VerticalMarker copyFrom, MarkerGroup markersModel)
        : base(copyFrom, markersModel)
    {
        axisData = copyFrom.axisData;
    }

    protected override PointF OrientedLocation(float pos)
    {
        if (!isPlaced)
        {
            // An unplaced marker ignores pos and reports the indicator point instead.
            return IndicatorPosition();
        }

        return new PointF(IndicatorX(), pos);
    }

    protected override float PositionAtValue(double value)
    {
        return Host.GetPointTransformFor(axisData).ToPixel(value);
    }

    private float AxisTop()
    {
        LayoutItem layoutItem = Host.AxisLayout.FindView(axisData);
        if (layoutItem == null)
        {
            // NaN signals that the axis has no view in the current layout.
            return float.NaN;
        }

        return layoutItem.Bounds.Top;
    }

    protected override Point IndicatorPosition()
    {
        LayoutItem layoutItem = Host.AxisLayout.FindView(axisData);
        if (layoutItem == null)
        {
            // Falls back to (0,0) when the axis has no layout view.
            return Point.Empty;
        }

        RectangleF bounds = layoutItem.Bounds;
        return Point.Round(new PointF(IndicatorX(), bounds.Top));
    }

    protected override double MaxVisible
    {
        get { return Host.AxisSet.FindRenderer(axisData).AxisView.VisibleRange.Maximum; }
    }

    protected override double MinVisible
    {
        get { return Host.AxisSet.FindRenderer(axisData).AxisView.VisibleRange.Minimum; }
    }

    protected override SizeF CalculateOffsetManually(double value)
    {
        double normalised = NormalisedVal(value);
        // The target value is normalised before conversion, while currentValue is converted as
        // stored. The width is always 0, so the offset moves the marker only vertically.
        float offset = PositionAtValue(normalised) - PositionAtValue(currentValue);
        return new SizeF(0f, offset);
    }

    protected override PointF GetDragStartPoint()
    {
        return new PointF(IndicatorX(), MarkerPosition);
    }

    public override ILocationProvider GetToolTipLocation()
    {
        // Only Y is specified; the x coordinate is 0.
        return new SpecifiedPoint(Point.Round(new PointF(0f, ToolTipY())), LocationSpec.Y);
    }

    protected override double QuantiseValue(double value)
    {
        return Host.AxisSet.FindRenderer(axisData).AxisView.SnapToTickStep(value);
    }

    protected override string TraceName
    {
        get { return "Vertical " + axisData.Name; }
    }

    protected override double RealValue
    {
        // Maps currentValue through the visible range with ToRealValue, the counterpart of
        // Normalise used in NormalisedVal.
        get { return Host.AxisSet.FindRenderer(axisData).AxisView.VisibleRange.ToRealValue(currentValue); }
    }

    protected override string FormatUsing(AxisLabelFormatter formatter, double value)
    {
        return formatter.FormatValue(value, axisData);
    }

    private float ToolTipY()
    {
        // A placed marker's tooltip is clamped to the plot area. For example, with the plot
        // spanning 20 to 300 and MarkerPosition 350, it returns 300.
        if (isPlaced)
        {
            if (MarkerPosition < Host.AxisLayout.PlotArea().Top)
            {
                RectangleF plotBounds = Host.AxisLayout.PlotArea();
                return plotBounds.Top;
            }

            if (MarkerPosition > Host.AxisLayout.PlotArea().Bottom)
            {
                return Host.AxisLayout.PlotArea().Bottom;
            }

            return MarkerPosition;
        }

        return IndicatorPosition().Y;
    }

    protected override float MoveToIndicatorPosition()
    {
        return AxisTop();
    }

    public override int GetDragCursor(Point location)
    {
        // Cursor id 5 is returned whatever the location.
        return 5;
    }

    protected override double CalculateValue(PointF location)
    {
        return Host.GetPointTransformFor(axisData).ToAxisValue(location.Y);
    }

    protected override double NormalisedVal(double value)
    {
        return Host.AxisSet.FindRenderer(axisData).AxisView.VisibleRange.Normalise(value);
    }

    protected override bool IsSwitchFromIndicatorToMarker(SizeF offset)
    {
        // Screen y grows downward, so only a downward drag larger than switchThreshold switches.
        // An upward drag never does.
        return offset.Height > switchThreshold;
    }

    public override void OverYLimit(float overValue)
    {
        BeginDragBack(overValue);
    }

    protected override int CalculateDragBackOnDistance(float overValue)
    {
        // Inner height minus the rounded overValue. For example, height 400 and overValue 410.6
        // give 400 - 411 = -11.
        return (int)(graphControl.InnerArea.Height - Math.Round((double)overValue));
    }

    public override AxisSample CopyToNewModel(MarkerGroup markersModel)
    {
        return new VerticalMarker(this, markersModel);
    }
}
