using System.Collections;
using System.Drawing;

/// <summary>
/// The axis.
/// </summary>
internal partial class Axis
{
    /// <summary>
    /// The axis factoriser.
    /// </summary>
    private readonly AxisFactoriser axisFactoriser;

    /// <summary>
    /// The axis direction.
    /// </summary>
    private readonly AxisDirection direction;

    /// <summary>
    /// The label generator.
    /// </summary>
    private readonly AxisLabelGenerator labelGenerator;

    /// <summary>
    /// The axis data.
    /// </summary>
    private readonly Series axisData;

    /// <summary>
    /// The axis labels.
    /// </summary>
    private IList axisPositions;

    /// <summary>
    /// Initialises a new instance of the <see cref="Axis"/> class.
    /// </summary>
    /// <param name="axisFactoriser">
    /// The axis factoriser.
    /// </param>
    /// <param name="direction">
    /// The axis direction.
    /// </param>
    /// <param name="axisLabelGenerator">
    /// The axis label generator.
    /// </param>
    /// <param name="axisData">
    /// The axis data.
    /// </param>
    internal Axis(AxisFactoriser axisFactoriser, AxisDirection direction, AxisLabelGenerator axisLabelGenerator, Series axisData)
    {
        this.axisFactoriser = axisFactoriser;
        this.direction = direction;
        this.labelGenerator = axisLabelGenerator;
        this.axisData = axisData;
    }

    /// <summary>
    /// Gets or sets the axis labels.
    /// </summary>
    public IList Labels
    {
        get
        {
            return this.axisPositions;
        }

        set
        {
            this.axisPositions = value;
        }
    }

    /// <summary>
    /// Updates the labels of the axis.
    /// </summary>
    /// <param name="axisValues">
    /// The axis values.
    /// </param>
    /// <param name="valuesAsFloat">
    /// The values as float.
    /// </param>
    /// <param name="view">
    /// The axis view.
    /// </param>
    /// <param name="size">
    /// The size.
    /// </param>
    /// <param name="decimalPrecision">
    /// The decimal precision.
    /// </param>
    public void Update(string[] axisValues, float[] valuesAsFloat, AxisView view, SizeF size, int decimalPrecision)
    {
        // An infinite or NaN extent leaves the existing labels unchanged instead of building
        // labels from a broken range.
        if (double.IsInfinity(view.Transform.Extent) || double.IsNaN(view.Transform.Extent))
        {
            return;
        }

        // Precision and range must be set before the labels are generated, because the formatter
        // uses them.
        this.labelGenerator.SetDecimalPlaces(decimalPrecision);
        this.labelGenerator.SetRange(view.Transform.Extent, view.Transform.Span);
        // This overload labels with the given strings; the float array must be at least as long as
        // the strings or indexing throws.
        this.axisPositions = this.GenerateLabel(axisValues, valuesAsFloat, view);
    }

    /// <summary>
    /// Gets the axis direction.
    /// </summary>
    public AxisDirection Direction
    {
        get
        {
            return this.direction;
        }
    }

    /// <summary>
    /// Gets the axis title.
    /// </summary>
    public string Title
    {
        get
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Generates a collection of labels from an array of positions.
    /// </summary>
    /// <param name="axisValues">
    /// The axis values.
    /// </param>
    /// <param name="view">
    /// The axis view.
    /// </param>
    /// <returns>
    /// A collection of labels.
    /// </returns>
    private IList GenerateLabel(float[] axisValues, AxisView view)
    {
        ArrayList label = new ArrayList(axisValues.Length);

        foreach (float axisValue in axisValues)
        {
            float axisVal = axisValue;

            double realSpaceAxisValue = view.ValueToPosition(axisVal) * view.LabelScale;

            // The mapped position is formatted as the label text, and the raw value is passed as
            // the position on the axis.
            label.Add(this.labelGenerator.CreateLabel(realSpaceAxisValue, axisVal));
        }

        return label;
    }

    /// <summary>
    /// Generates the label.
    /// </summary>
    /// <param name="axisValues">
    /// The axis values.
    /// </param>
    /// <param name="valuesAsFloat">
    /// The values as float.
    /// </param>
    /// <param name="view">
    /// The axis view.
    /// </param>
    /// <returns>
    /// Collection of labels.
    /// </returns>
    private IList GenerateLabel(string[] axisValues, float[] valuesAsFloat, AxisView view)
    {
        ArrayList label = new ArrayList(axisValues.Length);

        for (int i = 0; i < axisValues.Length; ++i)
        {
            label.Add(this.labelGenerator.CreateTextLabel(axisValues[i], valuesAsFloat[i]));
        }

        return label;
    }

    /// <summary>
    /// Creates labels from a collection of axis positions.
    /// </summary>
    /// <param name="generatedAxisPositions">
    /// The generated axis positions.
    /// </param>
    /// <param name="axisLimits">
    /// The axis limits.
    /// </param>
    private void CreateLabels(IList generatedAxisPositions, AxisView axisLimits)
    {
        generatedAxisPositions = this.LimitLabels(generatedAxisPositions, axisLimits);
        this.axisPositions = generatedAxisPositions;
    }

    /// <summary>
    /// Limits the axis positions removing any that exist on an invalid part of the axis.
    /// </summary>
    /// <param name="labels">
    /// The labels.
    /// </param>
    /// <param name="axisLimits">
    /// The axis limits.
    /// </param>
    /// <returns>
    /// A collection of limited axis label positions.
    /// </returns>
    private IList LimitLabels(IList labels, AxisView axisLimits)
    {
        AxisLabel twoToOne = null;
        AxisLabel oneToZero = null;

        bool doFrequency = true;

        // Fence labels are always appended after the filtered ones, so they come last and no label
        // equal to one is added twice.
        this.GetMinMaxFencnceLabels(out oneToZero, out twoToOne, axisLimits);

        ArrayList result = new ArrayList();
        for (int i = 0; i < labels.Count; i++)
        {
            AxisLabel label = (AxisLabel)labels[i];
            // doFrequency is always true here, so every label goes through the threshold test.
            if (!doFrequency || LabelIsWithinThresholds(label, oneToZero, twoToOne))
            {
                if (twoToOne == null || !label.Equals(twoToOne))
                {
                    if (oneToZero == null || !label.Equals(oneToZero))
                    {
                        result.Add(label);
                    }
                }
            }
        }

        if (twoToOne != null)
        {
            result.Add(twoToOne);
        }

        if (oneToZero != null)
        {
            result.Add(oneToZero);
        }

        return result;
    }

    /// <summary>
    /// See if the label is on valid part of the axis.
    /// </summary>
    /// <param name="label">
    /// The label.
    /// </param>
    /// <param name="oneToZero">
    /// The one to zero.
    /// </param>
    /// <param name="twoToOne">
    /// The two to one.
    /// </param>
    /// <returns>
    /// Boolean value of whether position is on good part of axis.
    /// </returns>
    private static bool LabelIsWithinThresholds(AxisLabel label, AxisLabel oneToZero, AxisLabel twoToOne)
    {
        // A missing fence label widens its threshold to the float limit, so that side never
        // excludes a label.
        float oneThreshold = oneToZero != null ? oneToZero.AxisPosition - oneToZero.Size : float.MaxValue;
        float twoThreshold = twoToOne != null ? twoToOne.AxisPosition + twoToOne.Size : float.MinValue;

        bool under = label.AxisPosition < oneThreshold;
        bool over = label.AxisPosition > twoThreshold;

        // A label is kept only when it is below the first fence's lower edge and above the second
        // fence's upper edge. Example: first fence at 100 size 10, second at 20 size 5, so 30 is
        // kept and 95 is not.
        if (under)
        {
            return over;
        }

        return false;
    }

    /// <summary>
    /// Gets the min max fence labels.
    /// </summary>
    /// <param name="oneToZeroLabel">
    /// The first fence label.
    /// </param>
    /// <param name="twoToOneLabel">
    /// The second fence label.
    /// </param>
    /// <param name="axisLimits">
    /// The axis limits.
    /// </param>
    private void GetMinMaxFencnceLabels(out AxisLabel oneToZeroLabel, out AxisLabel twoToOneLabel, AxisView axisLimits)
    {
        LabelPair labelPair = this.GetPitches(axisLimits);
        oneToZeroLabel = labelPair.GetFirstLabel();
        twoToOneLabel = labelPair.GetSecondLabel();
    }
}
