/// <summary>
/// Holds a pointer position in axis values, the selected series and an active flag, and converts
/// the position to pixels: X goes through the host's horizontal transform and Y through the
/// transform of the selected series' axis.
/// </summary>
internal class AxisPointer
{
    private readonly IGraphHost host;

    private bool active;

    private System.Drawing.PointF point;

    /// <summary>
    /// Chooses which axis's vertical transform PixelPoint uses.
    /// </summary>
    private Series selectedAxis;

    private Series SelectedAxis()
    {
        return selectedAxis;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SelectedAxis(Series axis)
    {
        selectedAxis = axis;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsActive(bool value)
    {
        active = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Point(System.Drawing.PointF value)
    {
        point = value;
    }

    private bool IsActive()
    {
        return active;
    }

    private System.Drawing.PointF PixelPoint()
    {
        // Both transforms are fetched from the host on every call, so the result follows the
        // host's current mapping.
        AxisTransform2 vertical = host.GetPointTransformFor(this.SelectedAxis());
        AxisTransform2 horizontal = host.GetHorizontalTransform();

        return new System.Drawing.PointF(horizontal.ToPixel(point.X), vertical.ToPixel(point.Y));
    }
}
