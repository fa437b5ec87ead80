/// <summary>
/// Base for a region's geometry, stored as four struct fields: origin, size, start offset and end
/// offset, each with X and Y parts. Accessors read or write one component at a time. Because all
/// four fields are value types, the copy constructor produces a region that shares no state with
/// its source.
/// </summary>
internal abstract class LayoutRegion
{
    /// <summary>
    /// All four fields default to zero, so a region built without copying has zero geometry until
    /// its setters run.
    /// </summary>
    protected System.Drawing.PointF origin = default;

    protected System.Drawing.SizeF size = default;

    protected System.Drawing.PointF offset = default;

    /// <summary>
    /// The end offsets have setters here but no getters; derived classes read them through this
    /// protected field.
    /// </summary>
    protected System.Drawing.PointF endOffset = default;

    public LayoutRegion()
    {
    }

    public LayoutRegion(LayoutRegion copyFrom)
    {
        origin = copyFrom.origin;
        size = copyFrom.size;
        offset = copyFrom.offset;
        endOffset = copyFrom.endOffset;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float OriginX()
    {
        return origin.X;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void OriginX(float value)
    {
        origin.X = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float Width()
    {
        return size.Width;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Width(float value)
    {
        size.Width = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float OriginY()
    {
        return origin.Y;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void OriginY(float value)
    {
        origin.Y = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float Height()
    {
        return size.Height;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Height(float value)
    {
        size.Height = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float OffsetX()
    {
        return offset.X;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void OffsetX(float value)
    {
        offset.X = value;
    }

    /// <summary>
    /// AxisLayout.BuildRegion sets this to the same value as OffsetX, keeping the margins
    /// symmetric.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void EndOffsetX(float value)
    {
        endOffset.X = value;
    }

    /// <summary>
    /// Only the X offset has a getter here; the Y offset is write-only through these accessors.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void OffsetY(float value)
    {
        offset.Y = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void EndOffsetY(float value)
    {
        endOffset.Y = value;
    }
}
