/*
 * Pairs an origin point with a size offset, so Bounds gives the origin shifted by the size; for
 * example, origin (10,40) plus size (0,-15) gives (10,25).
 */
using System.Drawing;

internal class PositionedSize
{
    private SizeF _size;
    private PointF _origin;

    public PointF Origin
    {
        get { return _origin; }
    }

    public void SetOrigin(PointF origin)
    {
        _origin = origin;
    }

    public void SetSize(SizeF size)
    {
        _size = size;
    }

    public SizeF Size
    {
        get { return _size; }
    }

    public PointF Bounds
    {
        get { return _origin + _size; }
    }

    public PositionedSize()
    {
    }
}
