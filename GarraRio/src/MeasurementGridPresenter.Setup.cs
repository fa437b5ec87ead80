/*
 * Connects a measurements view to the measurement list. The constructor subscribes to list changes
 * and column changes and applies the saved font size and column autosizing. Dispose removes the
 * same two handlers.
 */
using System.ComponentModel;

internal partial class MeasurementGridPresenter
{
    public MeasurementGridPresenter(IMeasurementsView view, ChannelManager channelManager, IMeasurementManager measurementManager, float[] fontSizes)
    {
        _view = view;
        _channelManager = channelManager;
        _measurementManager = measurementManager;
        _fontSizes = fontSizes;
        _measurementManager.GetMeasurements().ListChanged += OnMeasurementsListChanged;
        _view.Grid.Columns.CollectionChanged += OnCollectionChanged;
        // The stored index must lie within fontSizes.
        _view.SetCurrentFontSize(_fontSizes[GetFontSizeIndex()]);
        SetAutoSizeColumns(IsAutoSizeColumns());
    }

    /// <summary>A measurement can be added while the view has a channel.</summary>
    public bool CanAdd => _channelManager.GetAvailableChannels().Length > 0;

    /// <summary>
    /// Editing and deleting both need at least one selected grid row.
    /// </summary>
    public bool CanEdit => _view.Grid.SelectedRows.Count > 0;

    public bool CanDelete => CanEdit;

    public bool MenuVisible => _view.Grid.Visible;

    public void Dispose()
    {
        _measurementManager.GetMeasurements().ListChanged -= OnMeasurementsListChanged;
        _view.Grid.Columns.CollectionChanged -= OnCollectionChanged;
    }
}
