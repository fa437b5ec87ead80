using System.Drawing;

/// <summary>
/// One text label of an axis: its text, its position on the axis and the box it is drawn in.
/// Along a vertical axis the label moves in Y, along a horizontal one in X; the other
/// coordinate is given when it is drawn.
/// </summary>
internal class AxisLabel
{
    private readonly string text;
    private readonly float location;
    private readonly bool vertical;
    private readonly bool isAxis;
    private RectangleF bounds;

    public AxisLabel(string text, float location, SizeF size, bool vertical, bool isAxis)
    {
        this.text = text;
        this.location = location;
        this.vertical = vertical;
        this.isAxis = isAxis;
        bounds = new RectangleF(PointF.Empty, size);
    }

    public string Text { get { return text; } }

    /// <summary>
    /// The label's position on the axis in pixels.
    /// </summary>
    public float Location { get { return location; } }

    public float AxisPosition { get { return location; } }

    /// <summary>
    /// The label's extent along the axis.
    /// </summary>
    public float Length { get { return vertical ? bounds.Height : bounds.Width; } }

    public float Size { get { return Length; } }

    /// <summary>
    /// True for the axis' own unit label, which is drawn apart from the value labels.
    /// </summary>
    public bool IsAxis { get { return isAxis; } }

    public float Top { get { return bounds.Top; } }

    public float Height { get { return bounds.Height; } }

    public void SetTop(float top)
    {
        bounds.Y = top;
    }

    /// <summary>
    /// Sets where the label starts along its axis.
    /// </summary>
    public void SetVerticalPos(float start)
    {
        if (vertical)
        {
            bounds.Y = start;
        }
        else
        {
            bounds.X = start;
        }
    }

    public bool IntersectsWith(AxisLabel other)
    {
        return bounds.IntersectsWith(other.bounds);
    }

    /// <summary>
    /// Places the label at the given coordinate across its axis and draws it there.
    /// </summary>
    public void ForceSetLocation(float across, Graphics graphics, Brush brush, Font font)
    {
        if (vertical)
        {
            bounds.X = across;
        }
        else
        {
            bounds.Y = across;
        }
        graphics.DrawString(text, font, brush, bounds.Location);
    }
}
