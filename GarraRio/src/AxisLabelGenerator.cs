/// <summary>
/// The axis label generator.
/// </summary>
internal class AxisLabelGenerator
{
    /// <summary>
    /// The number formatter.
    /// </summary>
    private readonly AxisFormatter numberFormatter;

    /// <summary>
    /// The axis label factory.
    /// </summary>
    private readonly AxisLabelFactory axisLabelFactory;

    /// <summary>
    /// The decimal precision.
    /// </summary>
    private int decimalPrecision;

    /// <summary>
    /// Initialises a new instance of the <see cref="AxisLabelGenerator"/> class.
    /// </summary>
    /// <param name="numberFormatter">
    /// The number formatter.
    /// </param>
    /// <param name="axisLabelFactory">
    /// The axis label factory.
    /// </param>
    public AxisLabelGenerator(AxisFormatter numberFormatter, AxisLabelFactory axisLabelFactory)
    {
        this.numberFormatter = numberFormatter;
        this.axisLabelFactory = axisLabelFactory;
    }

    /// <summary>
    /// Sets the decimal precision.
    /// </summary>
    /// <param name="decimalPrecision">
    /// The decimal precision.
    /// </param>
    public void SetDecimalPlaces(int decimalPrecision)
    {
        this.decimalPrecision = decimalPrecision;
    }

    public int DecimalPlaces()
    {
        return this.decimalPrecision;
    }

    /// <summary>
    /// Sets the range.
    /// </summary>
    /// <param name="min">
    /// The min.
    /// </param>
    /// <param name="max">
    /// The max.
    /// </param>
    public void SetRange(double min, double max)
    {
        this.numberFormatter.CalculateRange(min, max);
    }

    /// <summary>
    /// Gets a single axis label.
    /// </summary>
    /// <param name="axisValue">
    /// The axis value.
    /// </param>
    /// <param name="posOnAxis">
    /// The pos on axis.
    /// </param>
    /// <returns>
    /// The label.
    /// </returns>
    public AxisLabel CreateLabel(double axisValue, float posOnAxis)
    {
        // Infinite values are formatted as an empty string.
        string axisString = this.FormatNumber(axisValue);
        var label = this.axisLabelFactory.Create(axisString, posOnAxis);
            
        return label;
    }

    /// <summary>
    /// Gets a single axis label from a string.
    /// </summary>
    /// <param name="axisValue">
    /// The axis value.
    /// </param>
    /// <param name="posOnAxis">
    /// The pos on axis.
    /// </param>
    /// <returns>
    /// A Single axis label.
    /// </returns>
    public AxisLabel CreateTextLabel(string axisValue, float posOnAxis)
    {
        var label = this.axisLabelFactory.Create(axisValue, posOnAxis);
        return label;
    }

    /// <summary>
    /// Gets the formatted string.
    /// </summary>
    /// <param name="val">
    /// The val.
    /// </param>
    /// <returns>
    /// The string value.
    /// </returns>
    public string FormatValue(double val)
    {
        return this.FormatNumber(val);
    }

    /// <summary>
    /// Gets a single axis label from a fixed string.
    /// </summary>
    /// <param name="axisValue">
    /// The axis value.
    /// </param>
    /// <param name="posOnAxis">
    /// The pos on axis.
    /// </param>
    /// <returns>
    /// A Single axis label.
    /// </returns>
    public AxisLabel CreateFixedLabel(string axisValue, float posOnAxis)
    {
        var label = this.axisLabelFactory.Create(axisValue, posOnAxis);
        return label;
    }

    /// <summary>
    /// Infinity gives an empty label; NaN still reaches the formatter.
    /// </summary>
    private string FormatNumber(double val)
    {
        if (!double.IsInfinity(val))
        {
            return this.numberFormatter.FormatValue(val, this.decimalPrecision);
        }

        return string.Empty;
    }
}
