/// <summary>
/// Converts between pixels and values of one axis view, subtracting a fixed pixel offset before
/// converting and adding it back after, so ToPixel and ToAxisValue undo each other's shift.
/// </summary>
internal class AxisTransform2
{
    private AxisView axisView;

    private float offset;

    public AxisTransform2(float offset, AxisView axisView)
    {
        this.offset = offset;
        this.axisView = axisView;
    }

    public double ToAxisValue(float pixel)
    {
        return axisView.ValueToPosition(pixel - Offset());
    }

    [System.Runtime.CompilerServices.SpecialName]
    private float Offset()
    {
        return offset;
    }

    public double ToAxisValueY(float pixel)
    {
        // Passes the shifted pixel through ValueToSize rather than ValueToPosition.
        return axisView.ValueToSize(pixel - Offset());
    }

    public float ToPixel(double value)
    {
        return (float)axisView.PositionToValue(value) + Offset();
    }

    public float Shift(float value)
    {
        // Adds the offset to a value that has already been converted.
        return Offset() + value;
    }
}
