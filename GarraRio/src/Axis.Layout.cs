using System;
using System.Drawing;
using System.Linq;

internal partial class Axis
{
    /// <summary>
    /// Labels the axis at the given values, dropping those on an invalid part of the axis.
    /// </summary>
    public void Update(float[] axisValues, AxisView view, SizeF size, int decimalPrecision)
    {
        this.labelGenerator.SetDecimalPlaces(decimalPrecision);
        this.labelGenerator.SetRange(view.Transform.Extent * view.LabelScale, view.Transform.Span * view.LabelScale);
        this.CreateLabels(this.GenerateLabel(axisValues, view), view);
    }

    public int Precision()
    {
        return this.labelGenerator.DecimalPlaces();
    }

    /// <summary>
    /// Labels the axis at round values (1, 2 or 5 times a power of ten) about every 50 pixels, or
    /// further apart where the widest label and a gap need it; returns the labels' positions along
    /// the axis.
    /// </summary>
    public float[] CalculateLayout(AxisView view, SizeF size, int decimalPrecision)
    {
        float length = this.direction == AxisDirection.Vertical ? size.Height : size.Width;
        // The graph's pixel origins: the time axis counts from the plot's centre, a series axis
        // (negative span) up from the plot's bottom.
        float start = this.direction == AxisDirection.Horizontal ? -length / 2f : view.Transform.Span < 0 ? -length : 0f;
        double low = view.ValueToPosition(start) * view.LabelScale;
        double high = view.ValueToPosition(start + length) * view.LabelScale;
        if (high < low)
        {
            double swap = low;
            low = high;
            high = swap;
        }

        double range = high - low;
        if (!(range > 0) || double.IsInfinity(range))
        {
            this.Update(new float[0], view, size, decimalPrecision);
            return new float[0];
        }

        // Round steps about every 50 pixels, then the next round step (2.5 times this one, rounded
        // down) while the widest label and a gap don't fit in one step.
        double rough = range / Math.Max(1d, Math.Floor(length / 50f));
        float[] result;
        do
        {
            double step = Math.Pow(10d, Math.Floor(Math.Log10(rough)));
            if (step * 5 <= rough)
            {
                step *= 5;
            }
            else if (step * 2 <= rough)
            {
                step *= 2;
            }

            var positions = new System.Collections.Generic.List<float>();
            for (double value = Math.Ceiling(low / step) * step; value <= high; value += step)
            {
                positions.Add((float)view.PositionToValue(value / view.LabelScale));
            }

            result = positions.ToArray();
            this.Update(result, view, size, decimalPrecision);
            rough = step * 2.5;
        }
        while (result.Length > 1 && Math.Abs(result[1] - result[0]) < this.Labels.Cast<AxisLabel>().Max(label => label.Length) + 6f);

        return result;
    }

    /// <summary>
    /// The fence labels that bound the labels kept. No visibility-tag positions reach the axis, so
    /// there are none and every label is kept.
    /// </summary>
    private LabelPair GetPitches(AxisView axisLimits)
    {
        return new LabelPair();
    }
}
