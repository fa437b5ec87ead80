/*
 * Marks where a polyline crosses vertical lines spaced 50 units apart, counted from the X of the
 * first point ever drawn. Y is interpolated on each segment, and a label marker is drawn there in
 * the series colour.
 */
using System;
using System.Drawing;

internal class TracePlotter
{
    private readonly LabelStyle graphics;
    private bool isFirstDraw;
    private float iInitialXOffset;
    private float slope;
    private readonly Color color;

    public TracePlotter(GraphView graph, Series axisData)
    {
        graphics = graph.LabelStyles.GetViewForAxis(graph.GetSeriesIndex(axisData));
        if (graphics != null) {
            graphics.Setup(graph.PlotBounds, graph.PlotScale);
        }
        color = axisData.Colour();
        isFirstDraw = true;
    }

    public void DrawTrace(PointF[] value)
    {
        // The offset is fixed on the first call so later calls stay aligned; that call needs at
        // least one point.
        if (isFirstDraw) {
            iInitialXOffset = value[0].X;
            isFirstDraw = false;
        }
        for (int iLoop = 1; iLoop < value.Length; iLoop++)
        {
            float segmentSlope = CalculateSlope(value[iLoop - 1], value[iLoop]);
            // Example with offset 0 and a segment from X 40 to 130: firstCrossing 1 and
            // lastCrossing 3, so markers at X 50 and 100.
            int firstCrossing = (int)Math.Floor((value[iLoop - 1].X - iInitialXOffset) / 50.0F) + 1;
            int lastCrossing = (int)Math.Floor((value[iLoop].X - iInitialXOffset) / 50.0F) + 1;
            for (int iCrossing = firstCrossing; iCrossing < lastCrossing; iCrossing++)
            {
                float crossingX = (iCrossing * 50.0F) + iInitialXOffset;
                float crossingY = ((crossingX - value[iLoop - 1].X) * segmentSlope) + value[iLoop - 1].Y;
                graphics.Draw(new PointF(crossingX, crossingY), color);
            }
        }
    }

    private static float CalculateSlope(PointF point1, PointF point2)
    {
        // Returns zero if the X values are equal.
        float deltaX = point2.X - point1.X;
        // A vertical segment has no crossings anyway, since both ends fall in the same interval.
        if (deltaX == 0.0F)
        {
            return 0;
        }
        float deltaY = point2.Y - point1.Y;
        return deltaY / deltaX;
    }
}
