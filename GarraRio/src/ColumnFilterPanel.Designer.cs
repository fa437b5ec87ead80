using System;
using System.Windows.Forms;

/// <summary>
/// The controls of the packet table: its tool strip (items driven by FilterPresenter), the filter
/// row's boxes (003's column filters), the grid and the column format menu.
/// </summary>
internal partial class ColumnFilterPanel
{
    private PacketGrid grid;
    private ToolStripComboBox toolStripItem1;
    private ToolStripMenuItem toolStripItem2;
    private ToolStripMenuItem toolStripItem3;
    private ToolStripDropDownButton toolStripItem4;
    private ToolStripComboBox toolStripItem5;
    private ToolStripTextBox toolStripItem6;
    private ToolStripComboBox toolStripItem7;
    private ToolStripMenuItem toolStripItem8;
    private ToolStripMenuItem toolStripItem9;
    private ToolStripButton toolStripItem11;
    private ToolStripMenuItem toolStripItem13;
    private ToolStripMenuItem toolStripItem14;
    private ToolStripComboBox toolStripItem16;
    private ToolStripLabel packetTypeLabel;
    private ToolStripDropDownButton columnsDropDownButton;
    private ToolStripDropDownButton optionsDropDownButton;

    private void InitializeToolStrip()
    {
        this.components = new System.ComponentModel.Container();
        this.toolStrip = new ToolStrip();
        this.toolStrip.Dock = DockStyle.Top;
        this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
        this.packetTypeLabel = new ToolStripLabel();
        this.toolStripItem16 = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, ToolTipText = "Protocol" };
        this.toolStripItem1 = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, ToolTipText = "Protocol file" };
        this.toolStripItem4 = new ToolStripDropDownButton("Frames");
        this.columnsDropDownButton = new ToolStripDropDownButton("Columns");
        this.toolStripItem5 = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, ToolTipText = "Trigger field" };
        this.toolStripItem6 = new ToolStripTextBox { ToolTipText = "Trigger value" };
        this.toolStripItem7 = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, ToolTipText = "Scale", AutoSize = false, Width = 50 };
        this.toolStripItem11 = new ToolStripButton("Reset");
        this.optionsDropDownButton = new ToolStripDropDownButton("Options");
        this.toolStripItem3 = new ToolStripMenuItem("Filter row") { CheckOnClick = true };
        this.toolStripItem2 = new ToolStripMenuItem("Statistics") { CheckOnClick = true };
        this.toolStripItem8 = new ToolStripMenuItem("Numbering") { CheckOnClick = true };
        this.toolStripItem9 = new ToolStripMenuItem("Pause") { CheckOnClick = true };
        this.toolStripItem13 = new ToolStripMenuItem("Decoding") { CheckOnClick = true };
        this.toolStripItem14 = new ToolStripMenuItem("Clear");
        ChartMarkerBase.StayOpenDropDown options = ChartMarkerBase.GetDropDown(this.optionsDropDownButton);
        options.Items.AddRange(new ToolStripItem[] { this.toolStripItem3, this.toolStripItem2, this.toolStripItem8, this.toolStripItem9, this.toolStripItem13, this.toolStripItem14 });
        options.Closing += new ToolStripDropDownClosingEventHandler(this.OnDropDownClosing);
        this.statusLabel = new ToolStripLabel();
        this.statusLabel.Alignment = ToolStripItemAlignment.Right;
        this.toolStrip.Items.AddRange(new ToolStripItem[] { this.packetTypeLabel, this.toolStripItem16, this.toolStripItem1, this.toolStripItem4, this.columnsDropDownButton, this.toolStripItem5, this.toolStripItem6, this.toolStripItem7, this.toolStripItem11, this.optionsDropDownButton, this.statusLabel });
        this.containerPanel.Controls.Add(this.toolStrip);
        this.filterPanel = new Panel();
        this.filterPanel.Visible = false;
    }

    private void InitializeGrid()
    {
        this.grid = new PacketGrid();
        this.grid.AllowUserToAddRows = false;
        this.grid.AllowUserToDeleteRows = false;
        this.grid.ReadOnly = true;
        this.grid.RowHeadersVisible = false;
        this.grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        this.grid.CellMouseClick += new DataGridViewCellMouseEventHandler(this.OnCellMouseClick);
        this.grid.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.OnColumnHeaderMouseClick);
        this.grid.Scroll += new ScrollEventHandler(this.OnGridScroll);
        this.grid.RowsAdded += new DataGridViewRowsAddedEventHandler(this.OnRowsAdded);
        this.grid.DataError += new DataGridViewDataErrorEventHandler(this.OnDataError);
        this.grid.MouseUp += new MouseEventHandler(this.OnGridMouseUp);
        this.grid.SizeChanged += new EventHandler(this.OnGridLayoutChanged);
        base.VisibleChanged += new EventHandler(this.OnPanelShown);
    }

    /// <summary>A number box for numeric columns, a text box for the others.</summary>
    private ColumnFilter CreateFilterControl(DataGridViewColumn column)
    {
        Type type = column.ValueType;
        if ((type.IsPrimitive && type != typeof(bool) && type != typeof(char)) || type == typeof(decimal))
        {
            return new NumericColumnFilter(column.DataPropertyName);
        }
        return new TextColumnFilter(column.DataPropertyName);
    }

    /// <summary>The display formats of a column; the chosen one is passed on by OnFormatMenuItemClick.</summary>
    private void ShowColumnContextMenu(string column, int x, int y)
    {
        GridColumn columnSettings = this.smartView.GetColumnProperty(column);
        ContextMenuStrip menu = new ContextMenuStrip(this.components);
        foreach (string format in new[] { "Hex", "Binary", "Decimal", "ASCII" })
        {
            ToolStripMenuItem item = new ToolStripMenuItem(format);
            item.Checked = columnSettings != null && columnSettings.GetDisplayFormat() == format;
            item.Click += new EventHandler(this.OnFormatMenuItemClick);
            menu.Items.Add(item);
        }
        menu.Show(this.grid, x, y);
    }

    private class PacketGrid : DataGridView
    {
        public ScrollBar GetVerticalScrollBar()
        {
            return base.VerticalScrollBar;
        }
    }
}
