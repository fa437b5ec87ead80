using System.Drawing;

/// <summary>
/// The colour, style and width of an outline, as OutlineSpec creates it.
/// </summary>
public abstract class Outline
{
    public readonly Color Colour;
    public readonly LineStyle Style;
    public readonly float Width;

    protected Outline(Color colour, LineStyle style, float width)
    {
        Colour = colour;
        Style = style;
        Width = width;
    }
}

public class PrimaryOutline : Outline
{
    public PrimaryOutline(Color colour, LineStyle style, float width) : base(colour, style, width)
    {
    }
}

public class SecondaryOutline : Outline
{
    public SecondaryOutline(Color colour, LineStyle style, float width) : base(colour, style, width)
    {
    }
}
