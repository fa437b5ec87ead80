/*
 * Reports the trigger marker's state into an AxisPointer. WriteTo first refreshes the series index
 * from the selected device model, then marks the pointer active or inactive, and only an active
 * pointer also gets the marker value and its series. GetSeries returns null while the index is
 * negative.
 */
using System;
using System.Drawing;

internal partial class MarkerStateWriter
{
  /// <summary>
  /// Writes the trigger marker's availability, value and axis into an AxisPointer.
  /// </summary>
  private readonly TriggerSettingsReader triggerSettings;
  private readonly DeviceModelSelector modelSelector;
  private readonly IGraphHost graphHost;
  private readonly AxisFinder axisFinder;
  /// <summary>
  /// Keeps its previous value when no device model is selected, because UpdateSeriesIndex returns
  /// early.
  /// </summary>
  private int seriesIndex;

  private Series GetSeries()
  {
    Series series = (Series) null;

    if (this.seriesIndex > -1)
      series = this.axisFinder.FindAxisById(this.seriesIndex);

    return series;
  }

  /// <summary>
  /// X goes through the horizontal transform and Y through the transform of the selected series.
  /// </summary>
  private PointF GetPixelPosition()
  {
    AxisTransform2 verticalTransform = this.graphHost.GetPointTransformFor(this.GetSeries());
    AxisTransform2 horizontalTransform = this.graphHost.GetHorizontalTransform();
    PointF position = this.GetMarkerValue();
    return new PointF(horizontalTransform.ToPixel((double) position.X), verticalTransform.ToPixel((double) position.Y));
  }

  private bool Refresh()
  {
    this.UpdateSeriesIndex();
    return this.IsAvailable();
  }

  public void WriteTo(AxisPointer state)
  {
    bool flag = this.Refresh();
    state.IsActive(flag);

    // Nothing more is written to an inactive pointer.
    if (!flag)
      return;

    state.Point(this.GetMarkerValue());
    state.SelectedAxis(this.GetSeries());
  }

  private bool HasSeries()
  {
    return this.GetSeries() != null;
  }

  private void UpdateSeriesIndex()
  {
    if (this.modelSelector.CurrentModel == null)
      return;

    this.seriesIndex = TriggerDirectionNames.GetMainSource(this.modelSelector.CurrentModel);
  }
}
