/*
 * Shows packet rows from a PacketTableModel in a DataGridView, keeps the grid's columns in step
 * with the model's per-column settings, and can show a row of per-column filter controls lined up
 * above the grid. The constructor lays out the container, tool strip and grid and gives the
 * toolbar items to a FilterPresenter. LoadFromViewModel then copies column settings onto the grid,
 * binds the presenter and caches the delegates that the thread-marshalling public setters pass to
 * BeginInvoke. Filter edits go from each ColumnFilter through OnFilterChanged into ApplyFilters,
 * which builds one spec string and hands it to the model with SetFilterSpec. Width and order
 * changes made by the user flow back into the model through grid handlers, which are detached
 * whenever the control changes columns itself. The filterControls map, fillColumn and the
 * columnsReady and suppressFilterEvents flags are shared by these paths and decide which handlers
 * act.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal partial class ColumnFilterPanel : UserControl
{
    /// <summary>
    /// Disposed in Dispose only when it is non-null.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private ToolStrip toolStrip;
    private ToolStripLabel statusLabel;
    private Panel filterPanel;
    private Panel containerPanel;
    /// <summary>
    /// Source of the decoder, column settings and cell values, and the target for filter specs and
    /// column layout changes made in this control.
    /// </summary>
    private readonly PacketTableModel smartView;
    /// <summary>
    /// Created in the constructor from the toolbar items and the decoder, bound in
    /// LoadFromViewModel, and given filter text through ApplyFilterText.
    /// </summary>
    private readonly FilterPresenter presenter;
    /// <summary>
    /// Set by OnPanelShown once the control is visible and cleared by Reset. While false, the width
    /// and order handlers do nothing and OnGridLayoutChanged skips the filter layout, so column
    /// changes made during setup are not written back to the model.
    /// </summary>
    private bool columnsReady;
    /// <summary>
    /// True only while RestoreFilters writes saved text into filter controls. OnFilterChanged
    /// checks it so that each assignment does not rebuild the spec or overwrite the saved column
    /// strings.
    /// </summary>
    private bool suppressFilterEvents;
    /// <summary>
    /// Keyed by column DataPropertyName. Each entry's Key is the grid column and its Value is the
    /// ColumnFilter. Filled by RebuildFilterControls, emptied by ClearFilters, and replaced by
    /// Reset.
    /// </summary>
    private Dictionary<string, DictionaryEntry> filterControls;
    /// <summary>
    /// Last right-click hit result. OnGridMouseUp sets it and OnFormatMenuItemClick reads it. Each
    /// mouse-up first sets it to null, so a click elsewhere cannot leave a stale header.
    /// </summary>
    private DataGridView.HitTestInfo hitTestInfo;
    /// <summary>
    /// These six delegates are the ones handed to BeginInvoke by the public setters. They are
    /// created only in LoadFromViewModel, so calls from other threads depend on it having run
    /// first.
    /// </summary>
    private Action<string> setCellTooltipAction;
    private Action<string> setFilterTextAction;
    private Action<bool> setFilterRowVisibleAction;
    private Action<ColumnVisibility> setColumnVisibleAction;
    private Action<bool> resetFilterVisibilityAction;
    private Action<int> refreshColumnCellsAction;
    /// <summary>
    /// The last visible column, currently set to Fill auto-size. UpdateFillColumn puts its default
    /// width back before it moves Fill to another column.
    /// </summary>
    private DataGridViewColumn fillColumn;

    /// <summary>
    /// Builds a new list on each read, ordered by DisplayIndex and including hidden columns.
    /// </summary>
    public List<DataGridViewColumn> Columns
    {
        get
        {
            return this.GetColumnsInDisplayOrder();
        }
    }

    /// <summary>
    /// The control's current size, used to stretch containerPanel to the whole control.
    /// </summary>
    private Size PanelSize
    {
        get
        {
            return new Size(base.Width, base.Height);
        }
    }

    public DataGridView Grid
    {
        get
        {
            return this.grid;
        }
    }

    public ToolStrip ToolStrip
    {
        get
        {
            return this.toolStrip;
        }
    }

    /// <summary>
    /// Places filterPanel and grid at the same y of 26 inside containerPanel, then brings the grid
    /// to the front. The filter panel therefore stays covered until ApplyFilterRowVisible(true)
    /// moves the grid down. The toolbar items and the grid are used after InitializeToolStrip and
    /// InitializeGrid, so those two calls must stay ahead of them.
    /// </summary>
    public ColumnFilterPanel(PacketTableModel smartView)
    {
        this.smartView = smartView;
        this.containerPanel = new Panel();
        this.containerPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        // This height of 300 is only used to size the grid below: 300 - 26 gives 274. The
        // container is then resized to PanelSize, and the grid, anchored on all four sides,
        // stretches with it.
        this.containerPanel.Height = 300;
        this.containerPanel.Dock = DockStyle.Fill;
        this.InitializeToolStrip();
        this.InitializeGrid();
        this.filterPanel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
        this.filterPanel.Location = new Point(0, 0x1a);
        this.filterPanel.Size = new Size(this.containerPanel.Size.Width, 0x16);
        this.containerPanel.Controls.Add(this.filterPanel);
        this.grid.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
        this.grid.Location = new Point(0, 0x1a);
        this.grid.Size = new Size(this.containerPanel.Size.Width, this.containerPanel.Size.Height - 0x1a);
        this.containerPanel.Controls.Add(this.grid);
        this.grid.BringToFront();
        base.Controls.Add(this.containerPanel);
        this.containerPanel.Size = this.PanelSize;
        PresenterDependencies parameters = new PresenterDependencies(this.toolStripItem1, this.toolStripItem4, this.toolStripItem11, ChartMarkerBase.GetDropDown(this.columnsDropDownButton), this.toolStripItem5, this.toolStripItem6, this.toolStripItem7, this.toolStripItem16, this.toolStripItem3, this.toolStripItem2, this.toolStripItem8, this.toolStripItem9, this.statusLabel, this.packetTypeLabel, this.toolStripItem13, this.toolStripItem14, this.optionsDropDownButton);
        // Starts empty. It is only filled when the filter row is shown.
        this.filterControls = new Dictionary<string, DictionaryEntry>();
        this.presenter = new FilterPresenter(parameters, this.smartView.GetDecoder(), this);
    }

    public PacketTableModel ScopeView()
    {
        return this.smartView;
    }

    /// <summary>
    /// Does nothing when smartView is null. Otherwise it shows the control, takes the packet type
    /// label and row colour from the protocol, copies column settings onto the grid and binds the
    /// presenter. The null checks below create each cached delegate once, so repeated loads keep
    /// the same instances.
    /// </summary>
    public void LoadFromViewModel()
    {
        if (this.smartView != null)
        {
            if (!base.Visible)
            {
                base.Visible = true;
            }
            this.packetTypeLabel.Text = this.smartView.GetDecoder().GetProtocol().GetPacketTypeName();
            this.grid.AllowUserToOrderColumns = true;
            this.grid.RowsDefaultCellStyle.ForeColor = this.smartView.GetDecoder().GetProtocol().Colour;
            this.SyncColumnsFromModel();
            this.presenter.Bind();
            if (this.setCellTooltipAction == null)
            {
                this.setCellTooltipAction = new Action<string>(this.ApplyCellTooltip);
            }
            if (this.setFilterTextAction == null)
            {
                this.setFilterTextAction = new Action<string>(this.ApplyFilterText);
            }
            if (this.setFilterRowVisibleAction == null)
            {
                this.setFilterRowVisibleAction = new Action<bool>(this.ApplyFilterRowVisible);
            }
            if (this.setColumnVisibleAction == null)
            {
                this.setColumnVisibleAction = new Action<ColumnVisibility>(this.ApplyColumnVisible);
            }
            if (this.refreshColumnCellsAction == null)
            {
                this.refreshColumnCellsAction = new Action<int>(this.ApplyColumnCells);
            }
            if (this.resetFilterVisibilityAction == null)
            {
                this.resetFilterVisibilityAction = new Action<bool>(this.ApplyResetFilterVisibility);
            }
        }
    }

    /// <summary>
    /// Does the same colour assignment as LoadFromViewModel, but checks every link of the model,
    /// decoder and protocol chain for null and does nothing if any is missing.
    /// </summary>
    public void ApplyForeColor()
    {
        if ((this.grid != null) && (((this.smartView != null) && (this.smartView.GetDecoder() != null)) && (this.smartView.GetDecoder().GetProtocol() != null)))
        {
            this.grid.RowsDefaultCellStyle.ForeColor = this.smartView.GetDecoder().GetProtocol().Colour;
        }
    }

    /// <summary>
    /// On a non-UI thread, BeginInvoke queues ApplyColumnCells to run later on the UI thread and
    /// returns at once. On the UI thread it runs directly. A columnIndex of -1 refreshes every
    /// visible column.
    /// </summary>
    public void RefreshColumnCells(int columnIndex)
    {
        if (base.InvokeRequired)
        {
            this.BeginInvoke(this.refreshColumnCellsAction, new object[] { columnIndex });
        }
        else
        {
            this.ApplyColumnCells(columnIndex);
        }
    }

    /// <summary>
    /// Uses the same marshalling as RefreshColumnCells. ApplyResetFilterVisibility applies the
    /// decoder's font size and resizes the rows.
    /// </summary>
    public void ResetFilterVisibility()
    {
        if (base.InvokeRequired)
        {
            this.BeginInvoke(this.resetFilterVisibilityAction, new object[] { false });
        }
        else
        {
            this.ApplyResetFilterVisibility(false);
        }
    }

    public void SetCellTooltip(string text)
    {
        if (base.InvokeRequired)
        {
            this.BeginInvoke(this.setCellTooltipAction, new object[] { text });
        }
        else
        {
            this.ApplyCellTooltip(text);
        }
    }

    public void SetFilterText(string text)
    {
        if (base.InvokeRequired)
        {
            this.BeginInvoke(this.setFilterTextAction, new object[] { text });
        }
        else
        {
            this.ApplyFilterText(text);
        }
    }

    public void SetFilterRowVisible(bool visible)
    {
        if (base.InvokeRequired)
        {
            this.BeginInvoke(this.setFilterRowVisibleAction, new object[] { visible });
        }
        else
        {
            this.ApplyFilterRowVisible(visible);
        }
    }

    /// <summary>
    /// Packs the name and the flag into one ColumnVisibility, because the cached delegate takes a
    /// single argument.
    /// </summary>
    public void SetColumnVisible(string name, bool visible)
    {
        if (base.InvokeRequired)
        {
            this.BeginInvoke(this.setColumnVisibleAction, new object[] { new ColumnVisibility(name, visible) });
        }
        else
        {
            this.ApplyColumnVisible(new ColumnVisibility(name, visible));
        }
    }

    /// <summary>
    /// Adds the control height, one header height, 26, 21 and five more header heights. For
    /// example, a height of 300 and a 23-pixel header give 300 + 23 + 26 + 21 + 115 = 485.
    /// </summary>
    public int GetPreferredHeight()
    {
        int height = this.PanelSize.Height;
        height += this.grid.ColumnHeadersHeight;
        height += 0x1a;
        height += 0x15;
        if (this.grid != null)
        {
            height += this.grid.ColumnHeadersHeight * 5;
        }
        return height;
    }

    /// <summary>
    /// Hides the control and clears columnsReady so the layout handlers go inert. It starts a fresh
    /// empty filter map, forgets the fill column and detaches the width and order handlers. The
    /// next LoadFromViewModel reattaches them through SyncColumnsFromModel.
    /// </summary>
    public void Reset()
    {
        if (base.Visible)
        {
            base.Visible = false;
        }
        this.columnsReady = false;
        this.filterControls = new Dictionary<string, DictionaryEntry>();
        this.fillColumn = null;
        this.grid.ColumnDisplayIndexChanged -= new DataGridViewColumnEventHandler(this.OnColumnDisplayIndexChanged);
        this.grid.ColumnWidthChanged -= new DataGridViewColumnEventHandler(this.OnColumnWidthChanged);
    }

    public void HandleSmartViewEvent(DisplaySettings settings)
    {
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Affects only the current cell, and does nothing when there is none.
    /// </summary>
    private void ApplyCellTooltip(string text)
    {
        if ((this.grid != null) && (this.grid.CurrentCell != null))
        {
            this.grid.CurrentCell.ToolTipText = text;
        }
    }

    private void ApplyFilterText(string text)
    {
        if (this.presenter != null)
        {
            this.presenter.SetFilterText(text);
        }
    }

    /// <summary>
    /// When the row is shown, the grid moves to y 45 and its height becomes container height - 26 -
    /// filter panel height + 3. With a 500 container and a 22-high panel, that is 455, so the grid
    /// still ends at 500. When the row is hidden, the grid returns to y 26 at full height and
    /// ClearFilters wipes every column filter.
    /// </summary>
    private void ApplyFilterRowVisible(bool visible)
    {
        if (visible)
        {
            this.filterPanel.Visible = true;
            this.grid.Location = new Point(this.grid.Location.X, 0x2d);
            this.grid.Size = new Size(this.grid.Size.Width, (((this.containerPanel.Size.Height - 0x1a) - this.filterPanel.Size.Height) + 3));
            // The filter panel spans y 26 to 48 and the grid now starts at 45. Bringing the grid
            // to the front last keeps it drawn over that 3-pixel overlap.
            this.filterPanel.BringToFront();
            this.grid.BringToFront();
            // Builds the controls first, so RestoreFilters has an entry to write each saved filter
            // into.
            this.RebuildFilterControls();
            if (this.smartView.GetDecoder().GetProtocol().HasSavedFilters())
            {
                this.RestoreFilters();
            }
        }
        else
        {
            this.filterPanel.Visible = false;
            this.grid.Location = new Point(this.grid.Location.X, 0x1a);
            this.grid.Size = new Size(this.grid.Size.Width, this.containerPanel.Size.Height - 0x1a);
            this.grid.BringToFront();
            this.ClearFilters();
        }
    }

    /// <summary>
    /// An unknown column name changes no visibility, but the fill column is still reassigned. When
    /// the filter row is on, the filter controls are rebuilt so their set and layout match the new
    /// visible columns.
    /// </summary>
    private void ApplyColumnVisible(ColumnVisibility visibility)
    {
        if (((this.grid != null) && (this.grid.Columns != null)) && (this.grid.Columns.Contains(visibility.Name) && (this.grid.Columns[visibility.Name] != null)))
        {
            this.grid.Columns[visibility.Name].Visible = visibility.IsVisible;
        }
        this.UpdateFillColumn();
        if (this.smartView.GetDecoder().IsFilterRowEnabled())
        {
            this.RebuildFilterControls();
        }
    }

    /// <summary>
    /// Refreshes only the displayed rows, counting partly shown ones because DisplayedRowCount is
    /// passed true. It pulls each value from the model by DataPropertyName. The guard skips empty
    /// grids and grids with no scrolling position. For example, if row 40 is the first shown and 12
    /// rows are displayed, rows 40 to 51 are filled. Hidden columns are never written.
    /// </summary>
    private void ApplyColumnCells(int columnIndex)
    {
        if ((((this.grid.Rows.Count > 0) && (this.grid.Columns.Count > 0)) && ((this.grid.FirstDisplayedScrollingRowIndex >= 0) && (this.grid.FirstDisplayedScrollingColumnIndex >= 0))) && ((this.grid.DisplayedRowCount(true) > 0) && (this.grid.DisplayedColumnCount(true) > 0)))
        {
            int firstDisplayedScrollingRowIndex = this.grid.FirstDisplayedScrollingRowIndex;
            while (firstDisplayedScrollingRowIndex < (this.grid.FirstDisplayedScrollingRowIndex + this.grid.DisplayedRowCount(true)))
            {
                DataGridViewRow row = this.grid.Rows[firstDisplayedScrollingRowIndex];
                if (row != null)
                {
                    if (columnIndex == -1)
                    {
                        int index = 0;
                        while (index < this.grid.Columns.Count)
                        {
                            if (this.grid.Columns[index].Visible)
                            {
                                row.Cells[index].Value = this.smartView.GetCellValue(firstDisplayedScrollingRowIndex, this.grid.Columns[index].DataPropertyName);
                            }
                            index++;
                        }
                    }
                    else if (this.grid.Columns[columnIndex].Visible)
                    {
                        row.Cells[columnIndex].Value = this.smartView.GetCellValue(firstDisplayedScrollingRowIndex, this.grid.Columns[columnIndex].DataPropertyName);
                    }
                    // Repaints the row so the new cell values show.
                    this.grid.InvalidateRow(firstDisplayedScrollingRowIndex);
                }
                firstDisplayedScrollingRowIndex++;
            }
        }
    }

    /// <summary>
    /// Sets the font on both the default and the alternating row styles so the two row kinds match,
    /// then fits every row's height to the new font size.
    /// </summary>
    private void ApplyResetFilterVisibility(bool visible)
    {
        if (this.grid != null)
        {
            this.grid.AlternatingRowsDefaultCellStyle.Font = new Font(FontFamily.GenericSansSerif, (float) this.smartView.GetDecoder().GetFontSize(), FontStyle.Regular);
            this.grid.RowsDefaultCellStyle.Font = new Font(FontFamily.GenericSansSerif, (float) this.smartView.GetDecoder().GetFontSize(), FontStyle.Regular);
            this.grid.AutoResizeRows(DataGridViewAutoSizeRowsMode.AllCells);
        }
    }

    /// <summary>
    /// First unhooks each existing filter, then removes and disposes its control and empties the
    /// map. It then creates one ColumnFilter for each column with a non-null ValueType, hidden
    /// until LayoutFilterControls places it.
    /// </summary>
    private void RebuildFilterControls()
    {
        foreach (string key in this.filterControls.Keys)
        {
            ColumnFilter value = this.filterControls[key].Value as ColumnFilter;
            if (value != null)
            {
                value.RemoveFilterChanged(new EventHandler(this.OnFilterChanged));
                if (this.filterPanel.Controls.Contains(value.Control))
                {
                    this.filterPanel.Controls.Remove(value.Control);
                    value.Control.Dispose();
                }
            }
        }
        this.filterControls.Clear();
        foreach (DataGridViewColumn column in this.grid.Columns)
        {
            if (column.ValueType != null)
            {
                ColumnFilter filter = null;
                filter = this.CreateFilterControl(column);
                // Each control is 21 high inside the 22-high panel. LayoutFilterControls alone
                // decides which controls become visible.
                filter.Control.Top = 0;
                filter.Control.Height = 0x15;
                filter.Control.Visible = false;
                this.filterPanel.Controls.Add(filter.Control);
                if (this.smartView != null)
                {
                    GridColumn columnSettings = this.smartView.GetColumnProperty(column.DataPropertyName);
                    if (columnSettings != null)
                    {
                        // Saved text is loaded before the handler is attached, so filling it in
                        // does not trigger OnFilterChanged.
                        filter.Control.Text = columnSettings.GetFilter();
                    }
                }
                filter.Control.BringToFront();
                // Removing before adding leaves exactly one subscription even if this filter was
                // already hooked.
                filter.RemoveFilterChanged(new EventHandler(this.OnFilterChanged));
                filter.AddFilterChanged(new EventHandler(this.OnFilterChanged));
                // Dictionary.Add throws ArgumentException if two columns share a DataPropertyName.
                this.filterControls.Add(column.DataPropertyName, new DictionaryEntry(column, filter));
                if (!column.Visible)
                {
                    filter.Control.Visible = false;
                }
            }
        }
        this.LayoutFilterControls();
    }

    /// <summary>
    /// Narrows the panel by the vertical scrollbar's width when it shows, so the filters end where
    /// the columns end. It then walks the columns in display order, adding up the widths of the
    /// visible ones. Each control's left edge is that running sum minus the horizontal scroll
    /// offset, clipped at the panel's right edge.
    /// </summary>
    private void LayoutFilterControls()
    {
        if (this.grid.GetVerticalScrollBar().Visible)
        {
            this.filterPanel.Size = new Size(this.containerPanel.Size.Width - this.grid.GetVerticalScrollBar().Width, 0x16);
        }
        else
        {
            this.filterPanel.Size = new Size(this.containerPanel.Size.Width, 0x16);
        }
        int offset = 0;
        List<DataGridViewColumn> list = this.GetColumnsInDisplayOrder();
        if (this.filterControls.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                DataGridViewColumn column = list[i];
                // Assumes every grid column has an entry; a missing key throws
                // KeyNotFoundException.
                ColumnFilter filter = this.filterControls[column.DataPropertyName].Value as ColumnFilter;
                if (!column.Visible)
                {
                    if (filter.Control.Visible)
                    {
                        filter.Control.Visible = false;
                    }
                }
                else
                {
                    // For example, with visible widths 100, 80 and 120, a scroll offset of 50 and
                    // a 200-wide panel, the lefts are -50, 50 and 130. The last one is clipped to
                    // 70 because 130 + 120 > 200.
                    int left = offset - this.grid.HorizontalScrollingOffset;
                    int width = column.Width;
                    if ((left + width) > this.filterPanel.Width)
                    {
                        width = this.filterPanel.Width - left;
                    }
                    // A width under 4 means the column is scrolled or clipped almost out of view,
                    // so its control is hidden instead of being drawn as a sliver.
                    if (width < 4)
                    {
                        if (filter.Control.Visible)
                        {
                            filter.Control.Visible = false;
                        }
                    }
                    else
                    {
                        if (base.RightToLeft == RightToLeft.Yes)
                        {
                            // Mirrors the x position for right-to-left layouts. For example, a
                            // left of 50 and a width of 80 in a 200 panel becomes 70.
                            left = (this.filterPanel.Width - left) - width;
                        }
                        if ((filter.Control.Left != left) || (filter.Control.Width != width))
                        {
                            // Only X and Width are applied, so the zero height argument is
                            // ignored. Skipping unchanged bounds avoids needless relayouts.
                            filter.Control.SetBounds(left, 0, width, 0, BoundsSpecified.Width | BoundsSpecified.X);
                        }
                        if (!filter.Control.Visible)
                        {
                            filter.Control.Visible = true;
                        }
                    }
                    // Only visible columns advance the offset, so hidden columns take no space in
                    // the row.
                    offset += column.Width;
                }
            }
        }
    }

    /// <summary>
    /// Empties every column's stored filter string in the model and tears down all filter controls.
    /// It then calls ApplyFilters with an empty map, which sends an empty spec and removes any
    /// filtering.
    /// </summary>
    private void ClearFilters()
    {
        List<DataGridViewColumn> list = this.GetColumnsInDisplayOrder();
        for (int i = 0; i < list.Count; i++)
        {
            DataGridViewColumn column = list[i];
            if (this.smartView != null)
            {
                this.smartView.SetColumnString(column.DataPropertyName, string.Empty);
            }
        }
        foreach (DictionaryEntry entry in this.filterControls.Values)
        {
            ColumnFilter value = entry.Value as ColumnFilter;
            if (value != null)
            {
                value.RemoveFilterChanged(new EventHandler(this.OnFilterChanged));
                if (this.filterPanel.Controls.Contains(value.Control))
                {
                    this.filterPanel.Controls.Remove(value.Control);
                    value.Control.Dispose();
                }
            }
        }
        this.filterControls.Clear();
        this.ApplyFilters();
    }

    /// <summary>
    /// Walks the grid's collection order, not display order. For each visible column whose filter
    /// IsFiltered, it appends "[name$operator$value]". For example, column Port with operator = and
    /// filter 80 gives "[Port$=$80]". The result is empty when nothing is filtered.
    /// </summary>
    private void ApplyFilters()
    {
        string text = string.Empty;
        if (this.filterControls.Count > 0)
        {
            foreach (DataGridViewColumn column in this.grid.Columns)
            {
                ColumnFilter filter = this.filterControls[column.DataPropertyName].Value as ColumnFilter;
                if (((filter != null) && filter.IsFiltered) && column.Visible)
                {
                    text = text + string.Format("[{0}]", column.DataPropertyName + '$' + filter.Operator + '$' + filter.GetFilter(column.DataPropertyName));
                }
            }
        }
        this.smartView.SetFilterSpec(text);
    }

    /// <summary>
    /// Does nothing when there are no filter controls. Otherwise, with events suppressed, it writes
    /// each visible column's non-empty saved filter into its control and builds the spec in the
    /// same format as ApplyFilters. It then sends that spec once.
    /// </summary>
    private void RestoreFilters()
    {
        string spec = string.Empty;
        if ((this.filterControls != null) && (this.filterControls.Count > 0))
        {
            // Without this flag, each Text assignment below could fire OnFilterChanged, which
            // rebuilds the spec and writes the text back to the model for every column.
            this.suppressFilterEvents = true;
            foreach (DataGridViewColumn column in this.grid.Columns)
            {
                if (column.Visible && (this.smartView != null))
                {
                    GridColumn columnSettings = this.smartView.GetColumnProperty(column.DataPropertyName);
                    if (columnSettings != null)
                    {
                        string filterText = columnSettings.GetFilter();
                        if (!string.IsNullOrEmpty(filterText))
                        {
                            ColumnFilter filter = this.filterControls[column.DataPropertyName].Value as ColumnFilter;
                            if (filter != null)
                            {
                                filter.Control.Text = filterText;
                                spec = spec + string.Format("[{0}]", column.DataPropertyName + '$' + filter.Operator + '$' + filter.GetFilter(column.DataPropertyName));
                            }
                        }
                    }
                }
            }
            this.suppressFilterEvents = false;
            if (this.smartView != null)
            {
                this.smartView.SetFilterSpec(spec);
            }
        }
    }

    /// <summary>
    /// GetFirstColumn and GetNextColumn follow DisplayIndex. Passing None as the state filter keeps
    /// hidden columns in the list. With no columns, the list is empty.
    /// </summary>
    private List<DataGridViewColumn> GetColumnsInDisplayOrder()
    {
        List<DataGridViewColumn> list = new List<DataGridViewColumn>();
        DataGridViewColumn firstColumn = this.grid.Columns.GetFirstColumn(DataGridViewElementStates.None);
        if (firstColumn == null)
        {
            return list;
        }
        list.Add(firstColumn);
        while ((firstColumn = this.grid.Columns.GetNextColumn(firstColumn, DataGridViewElementStates.None, DataGridViewElementStates.None)) != null)
        {
            list.Add(firstColumn);
        }
        return list;
    }

    /// <summary>
    /// Detaches the width and order handlers while copying settings, so these assignments are not
    /// written back to the model in the middle of the sync. Each property is compared before it is
    /// set, so unchanged values raise no grid events. Columns with no settings are left as they
    /// are.
    /// </summary>
    private void SyncColumnsFromModel()
    {
        this.grid.ColumnDisplayIndexChanged -= new DataGridViewColumnEventHandler(this.OnColumnDisplayIndexChanged);
        this.grid.ColumnWidthChanged -= new DataGridViewColumnEventHandler(this.OnColumnWidthChanged);
        foreach (DataGridViewColumn column in this.grid.Columns)
        {
            GridColumn columnSettings = this.smartView.GetColumnProperty(column.DataPropertyName);
            if (columnSettings != null)
            {
                if (column.HeaderText != columnSettings.GetHeaderText())
                {
                    column.HeaderText = columnSettings.GetHeaderText();
                }
                if (column.MinimumWidth != columnSettings.DefaultWidth)
                {
                    column.MinimumWidth = columnSettings.DefaultWidth;
                }
                if (column.Width != columnSettings.GetWidth())
                {
                    column.Width = columnSettings.GetWidth();
                }
                if (column.DisplayIndex != columnSettings.GetIndex())
                {
                    column.DisplayIndex = columnSettings.GetIndex();
                }
                if (column.Visible != columnSettings.IsVisible)
                {
                    column.Visible = columnSettings.IsVisible;
                }
                if (column.ToolTipText != columnSettings.GetTooltip())
                {
                    column.ToolTipText = columnSettings.GetTooltip();
                }
            }
        }
        // Display order and visibility may have changed, so the fill column is chosen again.
        this.UpdateFillColumn();
        // Removing before adding leaves exactly one subscription for each handler, whatever the
        // earlier state was.
        this.grid.ColumnDisplayIndexChanged -= new DataGridViewColumnEventHandler(this.OnColumnDisplayIndexChanged);
        this.grid.ColumnDisplayIndexChanged += new DataGridViewColumnEventHandler(this.OnColumnDisplayIndexChanged);
        this.grid.ColumnWidthChanged -= new DataGridViewColumnEventHandler(this.OnColumnWidthChanged);
        this.grid.ColumnWidthChanged += new DataGridViewColumnEventHandler(this.OnColumnWidthChanged);
    }

    /// <summary>
    /// Keeps Fill on exactly one column, the last visible one, and returns early if that column
    /// already has it. The old fill column goes back to NotSet and to its DefaultWidth, because
    /// Fill had stretched it. Columns are looked up by Name. If no column is visible, fillColumn
    /// becomes null.
    /// </summary>
    private void UpdateFillColumn()
    {
        if (this.grid.Columns.Count > 0)
        {
            DataGridViewColumn lastColumn = this.grid.Columns.GetLastColumn(DataGridViewElementStates.Visible, DataGridViewElementStates.None);
            if ((lastColumn != null) && ((this.fillColumn != null) && (this.fillColumn.Name == lastColumn.Name)))
            {
                return;
            }
            if ((this.fillColumn != null) && (this.fillColumn.Name != null))
            {
                this.grid.Columns[this.fillColumn.Name].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                GridColumn columnSettings = this.smartView.GetColumnProperty(this.grid.Columns[this.fillColumn.Name].DataPropertyName);
                if (this.grid.Columns[this.fillColumn.Name].MinimumWidth != columnSettings.DefaultWidth)
                {
                    this.grid.Columns[this.fillColumn.Name].MinimumWidth = columnSettings.DefaultWidth;
                }
                if (this.grid.Columns[this.fillColumn.Name].Width != columnSettings.DefaultWidth)
                {
                    this.grid.Columns[this.fillColumn.Name].Width = columnSettings.DefaultWidth;
                }
            }
            this.fillColumn = this.grid.Columns.GetLastColumn(DataGridViewElementStates.Visible, DataGridViewElementStates.None);
            if ((this.fillColumn != null) && (this.fillColumn.Name != null))
            {
                this.grid.Columns[this.fillColumn.Name].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
        }
    }

    /// <summary>
    /// Marks the columns ready only if the control is actually visible.
    /// </summary>
    private void OnPanelShown(object sender, EventArgs e)
    {
        if (base.Visible)
        {
            this.columnsReady = true;
        }
    }

    /// <summary>
    /// Detaches the width and order handlers during the relayout and refresh so that they cannot
    /// write back to the model, then reattaches each of them exactly once.
    /// </summary>
    private void OnGridLayoutChanged(object sender, EventArgs e)
    {
        this.grid.ColumnDisplayIndexChanged -= new DataGridViewColumnEventHandler(this.OnColumnDisplayIndexChanged);
        this.grid.ColumnWidthChanged -= new DataGridViewColumnEventHandler(this.OnColumnWidthChanged);
        if (this.columnsReady && this.smartView.GetDecoder().IsFilterRowEnabled())
        {
            this.LayoutFilterControls();
        }
        this.RefreshColumnCells(-1);
        this.grid.ColumnDisplayIndexChanged -= new DataGridViewColumnEventHandler(this.OnColumnDisplayIndexChanged);
        this.grid.ColumnDisplayIndexChanged += new DataGridViewColumnEventHandler(this.OnColumnDisplayIndexChanged);
        this.grid.ColumnWidthChanged -= new DataGridViewColumnEventHandler(this.OnColumnWidthChanged);
        this.grid.ColumnWidthChanged += new DataGridViewColumnEventHandler(this.OnColumnWidthChanged);
    }

    /// <summary>
    /// Hides the container when the protocol's display settings mark the table hidden, then sizes
    /// it to the whole control. The anchored grid follows that size.
    /// </summary>
    protected override void OnSizeChanged(EventArgs e)
    {
        this.containerPanel.Visible = !this.smartView.GetDecoder().GetProtocol().GetDisplaySettings().IsTableHidden;
        this.containerPanel.Size = this.PanelSize;
        base.OnSizeChanged(e);
    }

    /// <summary>
    /// Passes on only clicks on body cells, since header and row-header clicks carry a -1 index,
    /// and only when the grid has more than two columns.
    /// </summary>
    private void OnCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
    {
        if ((e.RowIndex >= 0) && ((e.ColumnIndex >= 0) && ((this.grid.Columns.Count > 2) && (this.smartView != null))))
        {
            this.smartView.HandleCellClick();
        }
    }

    /// <summary>
    /// Scrolling brings other rows into view, and their values are pulled from the model only for
    /// displayed rows, so all visible columns are refreshed.
    /// </summary>
    private void OnGridScroll(object sender, ScrollEventArgs e)
    {
        this.RefreshColumnCells(-1);
    }

    /// <summary>
    /// New rows get their values the same way, by refreshing the displayed rows.
    /// </summary>
    private void OnRowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
    {
        this.RefreshColumnCells(-1);
    }

    /// <summary>
    /// Ignored until columnsReady is set. When the new width differs from the stored one, it is
    /// passed to SetColumnIndex, and the filter row is laid out again so the controls follow the
    /// resized column.
    /// </summary>
    private void OnColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
    {
        if (this.columnsReady)
        {
            GridColumn columnSettings = this.smartView.GetColumnProperty(e.Column.DataPropertyName);
            if (columnSettings != null)
            {
                if (e.Column.Width != columnSettings.GetWidth())
                {
                    this.smartView.SetColumnIndex(e.Column.DataPropertyName, e.Column.Width);
                    if (this.smartView.GetDecoder().IsFilterRowEnabled())
                    {
                        this.LayoutFilterControls();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Acts only when the grid and the model have the same number of columns. A drag can shift
    /// several display indexes, so every column is compared and each changed position is stored.
    /// The fill column is then chosen again, because the last visible column may have changed.
    /// </summary>
    private void OnColumnDisplayIndexChanged(object sender, DataGridViewColumnEventArgs e)
    {
        if (this.columnsReady && (this.grid.Columns.Count == this.smartView.GetColumnProperties().Count))
        {
            foreach (DataGridViewColumn column in this.grid.Columns)
            {
                GridColumn columnSettings = this.smartView.GetColumnProperty(column.DataPropertyName);
                if ((columnSettings != null) && (column.DisplayIndex != columnSettings.GetIndex()))
                {
                    this.smartView.SetColumnPosition(column.DataPropertyName, column.DisplayIndex);
                }
            }
            this.UpdateFillColumn();
            if (this.smartView.GetDecoder().IsFilterRowEnabled())
            {
                this.LayoutFilterControls();
            }
        }
    }

    /// <summary>
    /// Keeps the grid from raising the exception for a cell data error.
    /// </summary>
    private void OnDataError(object sender, DataGridViewDataErrorEventArgs e)
    {
        e.ThrowException = false;
    }

    /// <summary>
    /// For a column that is not expandable, it widens the column by 20 pixels, stores the width,
    /// and calls SetColumnHidden with true. It then passes the header's current sort glyph to the
    /// model; a glyph of None sends no sort. Finally it refreshes the displayed cells.
    /// </summary>
    private void OnColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
    {
        if (e.ColumnIndex >= 0)
        {
            if ((this.grid != null) && (this.smartView != null))
            {
                if (((this.grid.Columns[e.ColumnIndex] != null) && (this.grid.Columns[e.ColumnIndex].HeaderCell != null)) && (this.smartView.GetColumnProperty(this.grid.Columns[e.ColumnIndex].DataPropertyName) != null))
                {
                    if (!this.smartView.GetColumnProperty(this.grid.Columns[e.ColumnIndex].DataPropertyName).GetIsExpandable())
                    {
                        this.grid.Columns[e.ColumnIndex].Width = this.grid.Columns[e.ColumnIndex].Width + 20;
                        this.smartView.SetColumnIndex(this.grid.Columns[e.ColumnIndex].DataPropertyName, this.grid.Columns[e.ColumnIndex].Width);
                        this.smartView.SetColumnHidden(this.grid.Columns[e.ColumnIndex].DataPropertyName, true);
                        if (this.smartView.GetDecoder().IsFilterRowEnabled())
                        {
                            this.LayoutFilterControls();
                        }
                    }
                    if (this.grid.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection == SortOrder.Ascending)
                    {
                        this.smartView.SetSortColumn(this.grid.Columns[e.ColumnIndex].DataPropertyName, ListSortDirection.Ascending);
                    }
                    else if (this.grid.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection == SortOrder.Descending)
                    {
                        this.smartView.SetSortColumn(this.grid.Columns[e.ColumnIndex].DataPropertyName, ListSortDirection.Descending);
                    }
                    this.RefreshColumnCells(-1);
                }
            }
        }
    }

    /// <summary>
    /// Only a right-click on a column header with a valid index opens the context menu, at the
    /// click point. The hit result is kept for OnFormatMenuItemClick.
    /// </summary>
    private void OnGridMouseUp(object sender, MouseEventArgs e)
    {
        this.hitTestInfo = null;
        if (e.Button == MouseButtons.Right)
        {
            this.hitTestInfo = this.grid.HitTest(e.X, e.Y);
            if (((((this.hitTestInfo != null) && (this.hitTestInfo.Type == DataGridViewHitTestType.ColumnHeader)) && ((this.hitTestInfo.ColumnIndex >= 0) && (this.grid.Columns.Count > 0))) && (((this.grid.Columns[this.hitTestInfo.ColumnIndex].DataPropertyName != null) && (this.grid.Columns[this.grid.Columns[this.hitTestInfo.ColumnIndex].DataPropertyName] != null)) && (this.grid.Columns[this.grid.Columns[this.hitTestInfo.ColumnIndex].DataPropertyName].HeaderCell != null))))
            {
                this.ShowColumnContextMenu(this.grid.Columns[this.hitTestInfo.ColumnIndex].DataPropertyName, e.X, e.Y);
            }
        }
    }

    /// <summary>
    /// Uses the same header check as OnGridMouseUp. It passes the sender's ToString() text as the
    /// caption (for a ToolStripItem, that is its Text) and passes the column index to
    /// SetGridRowIndex.
    /// </summary>
    private void OnFormatMenuItemClick(object sender, EventArgs e)
    {
        if (((this.hitTestInfo != null) && (this.hitTestInfo.Type == DataGridViewHitTestType.ColumnHeader)) && ((this.hitTestInfo.ColumnIndex >= 0) && (this.grid.Columns.Count > 0)))
        {
            this.smartView.SetColumnCaption(this.grid.Columns[this.hitTestInfo.ColumnIndex].DataPropertyName, sender.ToString());
            this.smartView.SetGridRowIndex(this.hitTestInfo.ColumnIndex);
        }
    }

    /// <summary>
    /// Rebuilds the full spec from every filter first. It then stores the changed control's text as
    /// that column's saved filter. The cast assumes the sender is always a ColumnFilter.
    /// </summary>
    private void OnFilterChanged(object sender, EventArgs e)
    {
        if (!this.suppressFilterEvents)
        {
            this.ApplyFilters();
            if (this.smartView != null)
            {
                this.smartView.SetColumnString(((ColumnFilter) sender).Column, ((ColumnFilter) sender).Control.Text);
            }
        }
    }

    /// <summary>
    /// Keeps the options drop-down open whenever KeepOpen returns true.
    /// </summary>
    private void OnDropDownClosing(object sender, ToolStripDropDownClosingEventArgs e)
    {
        e.Cancel = ChartMarkerBase.GetDropDown(this.optionsDropDownButton).KeepOpen();
    }

    /// <summary>
    /// An immutable name and flag pair, so a one-argument delegate can carry both through
    /// BeginInvoke.
    /// </summary>
    private class ColumnVisibility
    {
        private string name;
        private bool visible;

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public bool IsVisible
        {
            get
            {
                return this.visible;
            }
        }

        public ColumnVisibility(string name, bool state)
        {
            this.name = name;
            this.visible = state;
        }
    }
}
