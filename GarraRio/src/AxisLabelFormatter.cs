using Velbebex;

internal class AxisLabelFormatter {
  private readonly AxisSet axisSet;

  public AxisLabelFormatter(AxisSet axisSet) {
    this.axisSet = axisSet;
  }

  /// <summary>
  /// NaN gives an empty label. Other values are written as the axis labels them.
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
    // The axes share one factoriser: take this axis' range again, as its labels do (Axis.Update).
    double scale = axis.AxisView.LabelScale;
    axis.Formatter.CalculateRange(axis.AxisView.Transform.Extent * scale, axis.AxisView.Transform.Span * scale);
    return axis.Formatter.FormatValue(value * scale, axis.Precision());
  }
}
