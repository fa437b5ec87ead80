internal class AxisRegion : LayoutRegion
{
    public AxisRegion()
    {
    }

    public AxisRegion(AxisRegion copyFrom) : base(copyFrom)
    {
    }

    /// <summary>
    /// This hides the base OriginX and returns the whole size, not the X origin.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public new System.Drawing.SizeF OriginX()
    {
        return size;
    }

    private System.Drawing.PointF OffsetOrigin()
    {
        return new System.Drawing.PointF(origin.X + offset.X, origin.Y + offset.Y);
    }
}
