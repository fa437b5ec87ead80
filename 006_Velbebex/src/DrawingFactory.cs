/// <summary>
/// The drawing surface a graph's plot control is bound to and draws from.
/// </summary>
internal class DrawingFactory : GraphSurface
{
}
