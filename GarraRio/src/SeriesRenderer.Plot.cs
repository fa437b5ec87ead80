using System.Drawing;

/// <summary>
/// SeriesRenderer's plotting: sample i of a block lies at index first + i on the time axis.
/// </summary>
internal sealed partial class SeriesRenderer
{
    /// <summary>
    /// Draws the values as a line clipped to the plot, then marks it when the style uses barbs;
    /// with x values (an XY view's), value i lies at x value i on the horizontal axis.
    /// </summary>
    internal void Plot(AxisLayout axisLayout, Color colour, int first, float[] values, float[] xValues = null)
    {
        if (values == null || values.Length < 2 || verticalTransform == null)
        {
            return;
        }
        PointF[] points = new PointF[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            points[i] = new PointF(horizontalTransform.ToPixel(xValues == null ? first + i : xValues[i]), verticalTransform.ToPixel(values[i]));
        }
        ApplyClip(axisLayout);
        using (Pen pen = new Pen(colour))
        {
            graphics.DrawLines(pen, points);
        }
        if (tracePlotter != null)
        {
            tracePlotter.DrawTrace(points);
        }
        ReleaseClip();
    }
}
