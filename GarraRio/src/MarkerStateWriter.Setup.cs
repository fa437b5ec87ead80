using System.Drawing;

/// <summary>
/// The trigger marker's value: at time zero, on the trigger level of the trigger source's trace.
/// </summary>
internal partial class MarkerStateWriter
{
  public MarkerStateWriter(CursorListBox featuresListBox, GraphView2 graphView, DeviceModelSelector modelSelector)
  {
    this.modelSelector = modelSelector;
    this.triggerSettings = new TriggerSettingsReader(modelSelector.CurrentModel);
    this.graphHost = graphView.GetData().GetHost();
    this.axisFinder = new AxisFinder(graphView.GetData());
    this.seriesIndex = -1;
  }

  private bool IsAvailable()
  {
    return this.HasSeries();
  }

  /// <summary>
  /// A window trigger's marker sits midway between its two levels.
  /// </summary>
  private PointF GetMarkerValue()
  {
    float level = this.triggerSettings.GetV0().Level;

    if (this.triggerSettings.IsTriggerAdornment())
      level = (level + this.triggerSettings.GetV180().Level) / 2;

    return new PointF(0f, this.triggerSettings.GetDeviceModelAdapters().GeometricScale.Scale(level));
  }
}
