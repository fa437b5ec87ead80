using System.Drawing;

/// <summary>
/// A point marker drawn on a trace where it crosses the vertical grid lines, so that traces
/// stay apart in monochrome prints. The graph binds the Graphics it draws on.
/// </summary>
internal abstract class LabelStyle
{
    private Graphics graphics;
    private RectangleF clip;
    private float scale = 1f;

    public abstract SizeF Size { get; }

    public void Bind(Graphics target)
    {
        graphics = target;
    }

    public void Setup(RectangleF plotBounds, float plotScale)
    {
        clip = plotBounds;
        scale = plotScale;
    }

    /// <summary>
    /// Marks outside the plot bounds are left out.
    /// </summary>
    public void Draw(PointF centre, Color colour)
    {
        if (graphics == null || !clip.Contains(centre))
        {
            return;
        }

        float width = Size.Width * scale;
        float height = Size.Height * scale;
        using (Pen pen = new Pen(colour))
        {
            graphics.DrawRectangle(pen, centre.X - width / 2f, centre.Y - height / 2f, width, height);
        }
    }
}
