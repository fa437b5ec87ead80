using System.Drawing;

/// <summary>
/// Where an axis column lies on the graph and on which side.
/// </summary>
internal class LayoutItem
{
    public LayoutItem(RectangleF bounds, AxisSide side)
    {
        Bounds = bounds;
        Side = side;
    }

    public RectangleF Bounds { get; }

    public AxisSide Side { get; }
}
