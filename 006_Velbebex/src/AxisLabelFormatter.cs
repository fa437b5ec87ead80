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
    return FormatValue(value, axisSet.TimeAxis());
  }

  /// <summary>
  /// Formats with the axis of the series.
  /// </summary>
  public string FormatValue(double value, Series series) {
    return FormatValue(value, axisSet.FindRenderer(series));
  }

  private string FormatValue(double value, AxisPresenter axis) {
    if (double.IsNaN(value)) {
      return "";
    }
    AxisValueDisplay display = axis.Formatter.CreateMultiplierDisplay();
    display.SetValue(value);
    string text = display.FormatWithPrecision(axis.Precision());
    string text2 = display.ValueString() + ' ' + text;
    return text2;
  }
}
