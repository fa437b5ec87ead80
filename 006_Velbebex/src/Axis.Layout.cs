using System.Drawing;

internal partial class Axis
{
    /// <summary>
    /// Labels the axis at the given values, dropping those on an invalid part of the axis.
    /// </summary>
    public void Update(float[] axisValues, AxisView view, SizeF size, int decimalPrecision)
    {
        this.labelGenerator.SetDecimalPlaces(decimalPrecision);
        this.labelGenerator.SetRange(view.Transform.Extent, view.Transform.Span);
        this.CreateLabels(this.GenerateLabel(axisValues, view), view);
    }

    public int Precision()
    {
        return this.labelGenerator.DecimalPlaces();
    }
}
