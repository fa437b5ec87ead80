/*
 * Keeps one value and the multiplier chosen for it, and formats both through the AxisFormatter
 * that created this object. SetValue must run before formatting, because it picks the multiplier
 * with the factoriser's best-precision rule.
 */
using Velbebex;

class AxisValueDisplay {
  protected readonly AxisFactoriser axisFactoriser;
  protected readonly AxisFormatter formatter;
  protected double value;
  protected double valueMultiplier;

  public AxisValueDisplay(AxisFactoriser axisFactoriser, AxisFormatter formatter) {
    this.axisFactoriser = axisFactoriser;
    this.formatter = formatter;
  }

  public void SetValue(double newValue) {
    value = newValue;
    UpdateMultiplier();
  }

  public void ResetToBase() {
    SetValue(axisFactoriser.Base);
  }

  public virtual string ValueString() {
    return formatter.FormatValueString(value, valueMultiplier);
  }

  public bool IsZero() {
    return value == 0;
  }

  /// <summary>
  /// Zero has no magnitude to choose from, so it keeps the previous multiplier, or 1 when none has
  /// been set yet (the field starts at 0).
  /// </summary>
  private void UpdateMultiplier() {
    double multiplier;
    if (value == 0) {
      if (valueMultiplier == 0) {
        valueMultiplier = 1;
      }
      multiplier = valueMultiplier;
    } else {
      multiplier = axisFactoriser.BestPrecisionMultiplier(value);
    }
    valueMultiplier = multiplier;
  }

  public string FormatWithPrecision(int precision) {
    return formatter.FormatWithStrategy(value, valueMultiplier, precision);
  }
}
