using Velbebex;

internal class AxisLabelFormatter {
  private readonly AxisSet axisSet;

  public AxisLabelFormatter(AxisSet axisSet) {
    this.axisSet = axisSet;
  }

  /// <summary>
  /// NaN gives an empty label. Other values become the value in its best multiplier plus the
  /// precision-formatted text, joined by a space.
  /// </summary>
  public string FormatValue(double value) {
    if (double.IsNaN(value)) {
      return "";
    }
    AxisValueDisplay display = axisSet.TimeAxis().Formatter.CreateMultiplierDisplay();
    display.SetValue(value);
    string text = display.FormatWithPrecision(axisSet.TimeAxis().Precision());
    string text2 = display.ValueString() + ' ' + text;
    return text2;
  }
}
