/*
 * Builds a rectangle from four edge objects: the left and top far edges give the corner, and the
 * right and bottom near edges, minus those, give the size.
 */
using System.Drawing;

internal class EdgeBounds
{
    private readonly IEdge _top;
    private readonly IEdge _right;
    private readonly IEdge _left;
    private readonly IEdge _bottom;

    public EdgeBounds(IEdge bottom, IEdge left, IEdge right, IEdge top)
    {
        _bottom = bottom;
        _left = left;
        _right = right;
        _top = top;
    }

    /// <summary>
    /// Example: left far 10, top far 5, right near 110, bottom near 65 give (10,5) with size
    /// 100x60.
    /// </summary>
    public Rectangle GetBounds()
    {
        return new Rectangle
        {
            Location = new Point(_left.FarEdge, _top.FarEdge),
            Width = _right.NearEdge - _left.FarEdge,
            Height = _bottom.NearEdge - _top.FarEdge
        };
    }
}
