/// <summary>
/// Pairs a rectangle with a colour; both are fixed at construction and exposed only through
/// getters.
/// </summary>
internal class ColorBand
{
    private readonly System.Drawing.RectangleF rectangle;

    private readonly System.Drawing.Color color;

    public ColorBand(System.Drawing.RectangleF rectangle, System.Drawing.Color color)
    {
        this.rectangle = rectangle;
        this.color = color;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.RectangleF Rectangle()
    {
        return rectangle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.Color Color()
    {
        return color;
    }
}
