/*
 * Both methods paint from the origin to the given size. The gradient runs from a much lighter tint
 * at the top to the color itself at the bottom.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

/// <summary>
/// Fills a control's background, plain or as a light top-to-bottom gradient.
/// </summary>
internal static class BackgroundPainter
{
    public static void SetBackColor(Graphics graphics, Color color, Size size)
    {
        using (Brush brush = new SolidBrush(color))
            graphics.FillRectangle(brush, new Rectangle(Point.Empty, size));
    }

    public static void CreateGradient(Graphics graphics, Color color, Size size)
    {
        // A zero or negative size is skipped, because a gradient brush cannot be built over an
        // empty rectangle.
        if (size.Width <= 0 || size.Height <= 0)
            return;
        Rectangle bounds = new Rectangle(Point.Empty, size);
        using (Brush brush = new LinearGradientBrush(bounds, ControlPaint.LightLight(color), color, LinearGradientMode.Vertical))
            graphics.FillRectangle(brush, bounds);
    }
}
