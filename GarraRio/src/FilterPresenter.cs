/*
 * The constructor wires every tool-strip event, and each handler passes the change to the grid
 * presenter, its model or the data cache. The updating flag is raised while this class fills boxes
 * or sets checks itself, so handlers that test it ignore those programmatic changes. Bind loads
 * everything from persisted and model state. RefreshView and RefreshColumns rebuild the check
 * lists and trigger fields from the model.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>
/// Drives the packet table's tool strip: protocol, protocol file, frame types, columns, trigger,
/// scale and the options, passing the user's choices to the table's PacketGridPresenter and model.
/// </summary>
internal class FilterPresenter
{
    private readonly PresenterDependencies items;
    private readonly DataCache cache;
    private readonly ColumnFilterPanel panel;
    private readonly PacketGridPresenter grid;
    private bool enabled = true;
    /// <summary>
    /// Tested by the combo-box, trigger and option-check handlers; the clear, reset and check-list
    /// handlers run regardless of it.
    /// </summary>
    private bool updating;

    public FilterPresenter(PresenterDependencies items, DataCache cache, ColumnFilterPanel panel)
    {
        this.items = items;
        this.cache = cache;
        this.panel = panel;
        // The grid presenter comes from the panel's scope view, and this presenter is attached to
        // it as its sink.
        grid = panel.ScopeView().Presenter;
        grid.AttachSink(this);
        items.ProtocolBox.SelectedIndexChanged += OnProtocolChosen;
        items.ProtocolFileBox.SelectedIndexChanged += OnProtocolFileChosen;
        items.ScaleBox.SelectedIndexChanged += OnScaleChosen;
        items.TriggerFieldBox.SelectedIndexChanged += OnTriggerChanged;
        items.TriggerValueBox.TextChanged += OnTriggerChanged;
        items.ResetButton.Click += OnResetClick;
        // A filter-row change goes to both the cache flag and the model's grid state.
        items.FilterRowItem.CheckedChanged += delegate { if (!updating) { cache.SetFilterRowEnabled(items.FilterRowItem.Checked); Model.SetGridEnabled(items.FilterRowItem.Checked); } };
        items.StatisticsItem.CheckedChanged += delegate { if (!updating) Model.SetStatisticsEnabled(items.StatisticsItem.Checked); };
        items.NumberingItem.CheckedChanged += delegate { if (!updating) Model.NumberingEnabled = items.NumberingItem.Checked; };
        items.PauseItem.CheckedChanged += delegate { if (!updating) cache.IsPaused = items.PauseItem.Checked; };
        items.DecodingItem.CheckedChanged += delegate { if (!updating) cache.Decoder.Options.IsDecodingEnabled = items.DecodingItem.Checked; };
        items.ClearItem.Click += delegate { cache.Invalidate(); Model.RebuildFromCache(); };
    }

    private PacketTableModel Model { get { return grid.Model; } }

    public bool IsActive { get { return enabled && panel.Visible; } }

    /// <summary>Fills every item from the model.</summary>
    public void Bind()
    {
        updating = true;
        List<string> names;
        string selectedName;
        grid.GetPersistedMap(out names, out selectedName);
        // A persisted name missing from the list gives IndexOf -1, so nothing is selected.
        Fill(items.ProtocolBox, names, names.IndexOf(selectedName));
        List<float> scales;
        float scale;
        grid.GetScaleValues(out scales, out scale);
        // Scales are boxed to object for Fill, and OnScaleChosen unboxes the chosen item back to
        // float. The current scale must equal a listed one exactly to be selected.
        Fill(items.ScaleBox, scales.ConvertAll(s => (object)s), scales.IndexOf(scale));
        items.FilterRowItem.Checked = cache.IsFilterRowEnabled();
        items.NumberingItem.Checked = Model.NumberingEnabled;
        items.PauseItem.Checked = cache.IsPaused;
        items.DecodingItem.Checked = cache.Decoder.Options.IsDecodingEnabled;
        // Cleared before SetProtocolOptions, which raises and clears the flag itself.
        updating = false;
        List<string> options;
        int selected;
        Model.GetProtocolOptions(out options, out selected);
        SetProtocolOptions(options, selected);
        RefreshView();
    }

    public void SetFilterText(string text)
    {
        items.StatusLabel.Text = text;
    }

    public void SetProtocolOptions(List<string> options, int selected)
    {
        updating = true;
        Fill(items.ProtocolFileBox, options, selected);
        updating = false;
    }

    /// <summary>The columns drop-down and the trigger's field list, from the model's columns.</summary>
    public void RefreshColumns()
    {
        List<string> columns;
        List<string> visible;
        grid.GetColumnSelection(out columns, out visible);
        FillChecks(items.ColumnsDropDown.Items, columns, visible, OnColumnChecked);
        string field;
        string value;
        Model.GetTriggerCondition(out field, out value);
        // Trigger fields are the keys of the model's column properties, not the column list above.
        List<string> keys = new List<string>(Model.GetColumnProperties().Keys);
        updating = true;
        Fill(items.TriggerFieldBox, keys, keys.IndexOf(field));
        items.TriggerValueBox.Text = value;
        updating = false;
    }

    /// <summary>The frame types and columns as the model has them now.</summary>
    public void RefreshView()
    {
        List<string> frameTypes;
        List<string> selected;
        grid.GetFrameSelection(out frameTypes, out selected);
        FillChecks(items.FrameTypesButton.DropDownItems, frameTypes, selected, OnFrameTypeChecked);
        RefreshColumns();
    }

    /// <summary>After the filters were reset: no filter row, the default selections.</summary>
    public void ResetView()
    {
        updating = true;
        // Unchecked under the flag, so the handler does not run; only the cache flag is set below,
        // not the model's grid state.
        items.FilterRowItem.Checked = false;
        updating = false;
        cache.SetFilterRowEnabled(false);
        RefreshView();
    }

    public void SetEnabled(bool enable)
    {
        enabled = enable;
        // Every item on the options button's strip follows enable, except the two labels.
        foreach (ToolStripItem item in items.OptionsButton.Owner.Items)
            if (item != items.StatusLabel && item != items.PacketTypeLabel)
                item.Enabled = enable;
    }

    private void Fill<T>(ToolStripComboBox box, List<T> values, int selected)
    {
        box.Items.Clear();
        foreach (T value in values)
            box.Items.Add(value);
        // Setting SelectedIndex raises SelectedIndexChanged, so callers raise updating first. An
        // index at or past the count gives -1: selected 3 with 3 items selects nothing.
        box.SelectedIndex = selected < box.Items.Count ? selected : -1;
    }

    private void FillChecks(ToolStripItemCollection target, List<string> names, List<string> checkedNames, EventHandler onChecked)
    {
        target.Clear();
        foreach (string name in names)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(name);
            item.CheckOnClick = true;
            // Checked is set before the handler is attached, so building the list sends nothing to
            // the grid.
            item.Checked = checkedNames.Contains(name);
            item.CheckedChanged += onChecked;
            target.Add(item);
        }
    }

    private void OnFrameTypeChecked(object sender, EventArgs e)
    {
        ToolStripMenuItem item = (ToolStripMenuItem)sender;
        // The item text is the frame-type name, as FillChecks labelled it.
        grid.SetFrameTypeSelected(item.Text, item.Checked);
    }

    private void OnColumnChecked(object sender, EventArgs e)
    {
        ToolStripMenuItem item = (ToolStripMenuItem)sender;
        grid.SetColumnVisible(item.Text, item.Checked);
    }

    private void OnProtocolChosen(object sender, EventArgs e)
    {
        if (updating || items.ProtocolBox.SelectedItem == null)
            return;
        grid.SetProtocolName((string)items.ProtocolBox.SelectedItem);
        // With no decoder in the cache, only the name is passed on: no settings dialog opens and
        // the table is not rebuilt.
        if (cache.Decoder != null)
        {
            // The lists are the new protocol's before its settings show: captures decoded while
            // they are open reach the table.
            Model.ReloadPackets();
            cache.EditSettings(panel.FindForm());
            Model.RebuildFromCache();
        }
    }

    private void OnProtocolFileChosen(object sender, EventArgs e)
    {
        if (!updating && items.ProtocolFileBox.SelectedItem != null)
            grid.ApplyChosenValue(items.ProtocolFileBox.SelectedItem);
    }

    private void OnScaleChosen(object sender, EventArgs e)
    {
        if (updating || items.ScaleBox.SelectedItem == null)
            return;
        grid.SetScale((float)items.ScaleBox.SelectedItem);
        // The item is a boxed float, as Bind added it; the grid view is reset after the new scale
        // is applied.
        Model.ResetGridView();
    }

    private void OnTriggerChanged(object sender, EventArgs e)
    {
        if (!updating)
            Model.SetTriggerCondition(items.TriggerFieldBox.SelectedItem as string ?? string.Empty, items.TriggerValueBox.Text);
    }

    private void OnResetClick(object sender, EventArgs e)
    {
        // Restores defaults, rebuilds the table, then refreshes the lists; unlike ResetView, this
        // leaves the filter-row check alone.
        grid.ResetToDefaults();
        Model.RebuildFromCache();
        RefreshView();
    }
}
