using System.Drawing;

/// <summary>
/// Colour, style and width of a pen, made into a native GDI pen or a GDI+ pen by GraphicsFactory.
/// </summary>
public class PenSpecification
{
    private readonly Color colour;
    private readonly LineStyle style;
    private readonly float width;

    public PenSpecification(Color colour, LineStyle style, float width)
    {
        this.colour = colour;
        this.style = style;
        this.width = width;
    }

    public Pen2 CreateGdiPen()
    {
        return new GdiPen(colour, style, width);
    }

    public Pen2 CreateGdiPlusPen()
    {
        return new DashedPen(colour, style, width);
    }
}
