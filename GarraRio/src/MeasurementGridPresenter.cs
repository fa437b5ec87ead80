/*
 * Links a measurements view's grid to the channel and measurement managers. It colours row headers
 * by channel as rows change. It keeps the font size and column auto-sizing in GuiItemSettings and
 * applies them to the grid. Add, edit and delete are handed to the view together with the
 * managers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Velbebex.GarraRio.Properties;

// ReSharper disable once CheckNamespace
internal partial class MeasurementGridPresenter : IDisposable
{
    private readonly string _primaryText;
    private readonly string _secondaryText;
    private readonly IMeasurementsView _view;
    private readonly ChannelManager _channelManager;
    private readonly IMeasurementManager _measurementManager;
    private readonly float[] _fontSizes;
    /// <summary>
    /// The row header cell takes the colour of the Channel2 value held in the row's Resources.my()
    /// cell.
    /// </summary>
    private void OnMeasurementsListChanged(object sender, ListChangedEventArgs e)
    {
        if (e.ListChangedType == ListChangedType.ItemAdded || e.ListChangedType == ListChangedType.ItemChanged)
        {
            var row = _view.Grid.Rows[e.NewIndex];
            row.HeaderCell.Value = GetChannelColour((Channel2) row.Cells[Resources.my()].Value);
            // Auto-sized columns follow the values as they change, on the grid's thread (captures are
            // measured on a worker thread).
            if (IsAutoSizeColumns())
            {
                MethodInvoker resize = () => _view.Grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
                if (_view.Grid.InvokeRequired)
                    _view.Grid.BeginInvoke(resize);
                else
                    resize();
            }
        }
    }

    private static System.Drawing.Color GetChannelColour(Channel2 channel) => channel.Colour;
    
    private static Measurement GetMeasurement(DataGridViewRow row) => (Measurement) row.DataBoundItem;

    public float[] GetFontSizes() => _fontSizes;

    public int GetFontSizeIndex() => GuiItemSettings.Instance.MeasurementsFontSizeIndex;

    /// <summary>
    /// The index is stored first and read back; one outside _fontSizes makes the array lookup
    /// throw.
    /// </summary>
    public void SetFontSizeIndex(int index)
    {
        GuiItemSettings.Instance.MeasurementsFontSizeIndex = index;
        _view.SetCurrentFontSize(_fontSizes[GetFontSizeIndex()]);
    }

    public IMeasurementManager GetMeasurementManager() => _measurementManager;

    public bool IsAutoSizeColumns() => GuiItemSettings.Instance.MeasurementsAutoSizeColumns;

    /// <summary>
    /// Turning auto-size on blocks manual column resizing and gives the value columns a minimum
    /// width measured from sample text in the grid font. Turning it off drops that minimum to 5 px.
    /// </summary>
    public void SetAutoSizeColumns(bool value)
    {
        GuiItemSettings.Instance.MeasurementsAutoSizeColumns = value;
        _view.Grid.AllowUserToResizeColumns = !IsAutoSizeColumns();
        var valueColumns = new System.Collections.Generic.List<string>(new[]
                                                            {
                                                                "Result", "StatisticsMin", "StatisticsMax", "StatisticsAverage", "StatisticsDeviation"
                                                            });
        int minimumWidth;
        
        if(IsAutoSizeColumns())
        {
            minimumWidth = TextRenderer.MeasureText("###.# ##", _view.Grid.Font).Width;
        }
        else
        {
            minimumWidth = 5;
        }

        foreach (DataGridViewColumn column in _view.Grid.Columns)
        {
            if (valueColumns.Contains(column.DataPropertyName))
            {
                column.MinimumWidth = minimumWidth;
            }
        }
        if (IsAutoSizeColumns())
        {
            _view.Grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        }
    }

    public void HandleRowDoubleClick() => this.EditSelectedMeasurement();

    public void AddMeasurement() => _view.ShowAddDialog(_channelManager, _measurementManager);

    /// <summary>
    /// Only the first selected row is used; nothing happens when there is no selection or the row
    /// has no bound item.
    /// </summary>
    public void EditSelectedMeasurement()
    {
        if (0 == _view.Grid.SelectedRows.Count) return;
        var measurement = GetMeasurement(_view.Grid.SelectedRows[0]);
        if (null != measurement)
        {
            _view.ShowEditDialog(measurement, _channelManager, _measurementManager);
        }
    }

    public void DeleteSelectedMeasurement()
    {
        if (0 == _view.Grid.SelectedRows.Count) return;
        var measurement = GetMeasurement(_view.Grid.SelectedRows[0]);
        if (null != measurement)
        {
            _view.DeleteMeasurement(measurement, _measurementManager);
        }
    }

    /// <summary>
    /// Applies the current setting again so columns added to the grid get the same minimum widths.
    /// </summary>
    private void OnCollectionChanged(object sender, CollectionChangeEventArgs e) => this.SetAutoSizeColumns(IsAutoSizeColumns());
}
