/// <summary>
/// Extends LayoutRegion with a copy constructor that defers to the base, a size accessor, and the
/// origin shifted by the offset.
/// </summary>
internal class AxisRegion : LayoutRegion
{
    public AxisRegion()
    {
    }

    public AxisRegion(AxisRegion copyFrom) : base(copyFrom)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.SizeF Size()
    {
        return size;
    }

    private System.Drawing.PointF OffsetOrigin()
    {
        return new System.Drawing.PointF(origin.X + offset.X, origin.Y + offset.Y);
    }
}
