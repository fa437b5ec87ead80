using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velbebex.GarraRio;
using Velbebex.GarraRio.Properties;

/// <summary>
/// The measurements pane of a view, docked at its bottom under the "MeasurementSplitter": a grid
/// with a row per measurement (channel, kind, section, value and its statistics), and the add,
/// edit and delete dialogs.
/// </summary>
internal class WindowHost : ScopePanel, IMeasurementsView
{
    private static readonly float[] FontSizes = { 8.25f, 10f, 12f, 14f, 16f, 20f };

    private readonly DataGridView grid;
    private readonly Splitter splitter = new Splitter { Name = "MeasurementSplitter", Dock = DockStyle.Bottom };
    private readonly IMeasurementManager manager;
    private readonly MeasurementGridPresenter presenter;
    private ViewType viewType;
    private MeasurementView owner;
    private bool pinned;

    public WindowHost(IMeasurementManager measurementStore, ChannelManager viewChannelStore)
    {
        manager = measurementStore;
        grid = new DataGridView
        {
            Dock = DockStyle.Fill,
            AutoGenerateColumns = false,
            ReadOnly = true,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            MultiSelect = false,
            BindingContext = new BindingContext()
        };
        grid.RowTemplate.HeaderCell = new ColourHeaderCell();
        AddColumn(Resources.my(), "Channel", Resources.Channel);
        AddColumn("Name", "GetFriendlyMeasurementName", "Name");
        AddColumn("Scope", "MeasurementScope", "Span");
        AddColumn("Result", "Result", "Value");
        AddColumn("Min", "StatisticsMin", "Min");
        AddColumn("Max", "StatisticsMax", "Max");
        AddColumn("Average", "StatisticsAverage", "Average");
        AddColumn("Deviation", "StatisticsDeviation", "\u03c3");
        AddColumn("Count", "ResultCount", "Count");
        grid.DataSource = manager.GetMeasurements();
        grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) presenter.HandleRowDoubleClick(); };
        Controls.Add(grid);
        Height = 120;
        presenter = new MeasurementGridPresenter(this, viewChannelStore, manager, FontSizes);
    }

    private void AddColumn(string name, string property, string header)
    {
        grid.Columns.Add(new DataGridViewTextBoxColumn { Name = name, DataPropertyName = property, HeaderText = header });
    }

    public DataGridView Grid => grid;

    public MeasurementGridPresenter ChannelLayout => presenter;

    public BindingList<Measurement> GetMeasurements() => manager.GetMeasurements();

    /// <summary>The splitter sits on top of the pane while the pane is docked at the bottom.</summary>
    public SplitterPosition SplitterPosition => splitter.Visible ? SplitterPosition.Top : SplitterPosition.Bottom;

    /// <summary>The height of the parent that the pane may take.</summary>
    public int AvailableHeight => Parent == null ? Height : Parent.ClientSize.Height;

    /// <summary>The height that shows the header and every row.</summary>
    public int DisplayHeight => grid.ColumnHeadersHeight + grid.Rows.GetRowsHeight(DataGridViewElementStates.Visible) + MarginHeight;

    public int MarginHeight => Height - grid.ClientSize.Height;

    public void SetCurrentFontSize(float value)
    {
        grid.Font = new Font(grid.Font.FontFamily, value);
        // Mono's grid keeps the font its cell styles were made with, and the rows their height:
        // they take the new font and a height that fits it.
        grid.DefaultCellStyle.Font = grid.ColumnHeadersDefaultCellStyle.Font = grid.Font;
        grid.ColumnHeadersHeight = grid.RowTemplate.Height = grid.Font.Height + 8;
        foreach (DataGridViewRow row in grid.Rows)
            row.Height = grid.RowTemplate.Height;
    }

    public void ShowAddDialog(ChannelManager viewChannelStore, IMeasurementManager measurementStore)
    {
        using (TrendDialog dialog = TrendDialog.Add(viewChannelStore, measurementStore, viewType))
            dialog.ShowDialog(this);
    }

    public void ShowEditDialog(Measurement measurement, ChannelManager viewChannelStore, IMeasurementManager measurementStore)
    {
        using (TrendDialog dialog = TrendDialog.Edit(viewChannelStore, measurementStore, measurement, viewType, measurement.Settings))
            dialog.ShowDialog(this);
    }

    public void DeleteMeasurement(Measurement measurement, IMeasurementManager measurementStore)
    {
        measurementStore.Remove(measurement);
    }

    public void SetViewType(ViewType type)
    {
        viewType = type;
    }

    /// <summary>The view that keeps where the pane sits (its scroll offset).</summary>
    public void Register(MeasurementView view)
    {
        owner = view;
    }

    protected override void OnLocationChanged(System.EventArgs e)
    {
        base.OnLocationChanged(e);
        if (owner != null)
            owner.ScrollOffset = Top;
    }

    public void SetPinned(bool value)
    {
        pinned = value;
    }

    public void AttachControl(Control parent, bool fillPane)
    {
        Dock = fillPane ? DockStyle.Fill : DockStyle.Bottom;
        splitter.Visible = !fillPane;
        parent.Controls.Add(splitter);
        parent.Controls.Add(this);
    }

    /// <summary>Shows the pane under the graph of the view.</summary>
    public void ApplyLayout(GraphView2 context)
    {
        if (Parent != context)
            AttachControl(context, false);
    }

    /// <summary>
    /// Minimized hides the pane unless it is pinned, maximized fills the view, normal docks it at
    /// the bottom.
    /// </summary>
    public void ApplyWindowState(bool automatic, FormWindowState formState, LayoutHost pane)
    {
        Visible = pinned || formState != FormWindowState.Minimized;
        Dock = formState == FormWindowState.Maximized ? DockStyle.Fill : DockStyle.Bottom;
        splitter.Visible = Visible && Dock == DockStyle.Bottom;
    }

    /// <summary>Puts the top of the bottom-docked pane at that height in its parent.</summary>
    public void SetTop(int top)
    {
        Height = System.Math.Max(0, AvailableHeight - top);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            presenter.Dispose();
            splitter.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// A row header that shows its value, the row's channel colour, as a swatch; a row that the
    /// grid made afresh for a changed item takes the colour from its measurement.
    /// </summary>
    private class ColourHeaderCell : DataGridViewRowHeaderCell
    {
        private object colour;

        protected override object GetValue(int rowIndex)
        {
            Measurement measurement = rowIndex < 0 || DataGridView == null ? null : DataGridView.Rows[rowIndex].DataBoundItem as Measurement;
            return colour ?? measurement?.Channel.Colour;
        }

        protected override bool SetValue(int rowIndex, object value)
        {
            colour = value;
            return true;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, null, null, errorText, cellStyle, advancedBorderStyle, paintParts);
            if (colour is Color)
                using (SolidBrush brush = new SolidBrush((Color)colour))
                    graphics.FillRectangle(brush, Rectangle.Inflate(cellBounds, -6, -6));
        }
    }
}
