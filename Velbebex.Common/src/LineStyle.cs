/// <summary>
/// Line styles; the values are the GDI pen styles PS_SOLID, PS_DASH and PS_DOT.
/// </summary>
public enum LineStyle
{
    Solid = 0,
    Dash = 1,
    Dot = 2
}
