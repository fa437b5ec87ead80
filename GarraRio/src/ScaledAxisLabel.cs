/// <summary>
/// Formats the axis value with a digit count that grows with the base-ten size of the factoriser's
/// multiplier relative to the value's own multiplier.
/// </summary>
internal class ScaledAxisLabel : AxisValueDisplay {
    public ScaledAxisLabel(AxisFactoriser axisFactoriser, AxisFormatter formatter) : base(axisFactoriser, formatter) {
    }
    public override string ValueString() {
        int digits = 4;
        double ratio = axisFactoriser.Multiplier / valueMultiplier;
        // Each division by ten adds one digit to the base four, so a ratio of 250 gives seven
        // digits, while a ratio of 1 or less keeps four.
        while (ratio > 1d) {
            ratio /= 10d;
            digits++;
        }
        return formatter.FormatWithStrategy(value, valueMultiplier, digits);
    }
}
