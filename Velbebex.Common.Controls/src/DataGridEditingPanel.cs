/*
 * A Panel hosts a CustomListBox and acts as a DataGridView editing control for cells of a
 * DataGridComboColumn<T>. The grid assigns EditingControlDataGridView. After that, value changes
 * in the list mark the current cell dirty through MarkCellDirty, and selection changes go to the
 * owning column together with the current row index. The formatted value is always read from the
 * list box.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
public
    class DataGridEditingPanel<T> : Panel, IDataGridViewEditingControl
    where T : class
{
    public DataGridEditingPanel()
    {
        // The list box fills the panel, so the panel only adds the editing-control contract around
        // it.
        m_EditingControl = new CustomListBox
        {
            Dock = DockStyle.Fill
        };

        m_EditingControl.ValueChanged(MarkCellDirty);
        m_EditingControl.SelectedIndexChanged(OnSelectedIndexChanged);

        Controls.Add(m_EditingControl);
    }

    private void OnSelectedIndexChanged(CustomListBox editingControl)
    {
        // Before the grid attaches itself there is no current cell to report, so the event is
        // dropped.
        if (m_Owner == null)
            return;

        // The `as` cast gives null when the current cell's column is of another type, and then
        // nothing is raised.
        var column = m_Owner.Columns[m_Owner.CurrentCell.ColumnIndex] as DataGridComboColumn<T>;
        if (column != null)
        {
            column.RaiseSelectedIndexChanged(editingControl, m_Owner.CurrentCell.RowIndex);
        }
    }

    public int GetSelectedIndex()
    {
        return m_EditingControl.GetSelectedIndex();
    }

    public void SetSelectedIndex(int index)
    {
        m_EditingControl.SetSelectedIndex(index);
    }

    public ListBox.ObjectCollection GetItems()
    {
        return m_EditingControl.GetItems();
    }

    #region IDataGridViewEditingControl Members

    public object EditingControlFormattedValue
    {
        get
        {
            return m_EditingControl.GetValue();
        }

        // The assignment is ignored, so a value pushed by the grid never reaches the list; the
        // getter keeps reporting the list box's own value.
        set
        {
        }
    }

    public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
    {
        return EditingControlFormattedValue;
    }

    public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
    {
        Font = dataGridViewCellStyle.Font;
    }

    public int EditingControlRowIndex
    {
        get
        {
            return m_RowIndex;
        }

        set
        {
            m_RowIndex = value;
        }
    }

    /// <summary>
    /// Paging and arrow keys always stay with the list so they move its selection instead of the
    /// grid's current cell. Any other key goes to the list only when the grid does not claim it.
    /// </summary>
    public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
    {
        switch (key & Keys.KeyCode)
        {
            case Keys.Prior:
            case Keys.Next:
            case Keys.End:
            case Keys.Home:
            case Keys.Up:
            case Keys.Down:
                return true;
            default:
                return !dataGridViewWantsInputKey;
        }
    }

    public void PrepareEditingControlForEdit(bool selectAll)
    {
    }

    public bool RepositionEditingControlOnValueChange
    {
        get
        {
            return false;
        }
    }

    public DataGridView EditingControlDataGridView
    {
        get
        {
            return m_Owner;
        }

        set
        {
            m_Owner = value;
        }
    }

    public bool EditingControlValueChanged
    {
        get
        {
            return m_ValueChanged;
        }

        set
        {
            m_ValueChanged = value;
        }
    }

    public Cursor EditingPanelCursor
    {
        get
        {
            return base.Cursor;
        }
    }

    /// <summary>
    /// Sets the changed flag and tells the owning grid that the current cell is dirty. This uses
    /// the grid assigned through EditingControlDataGridView.
    /// </summary>
    protected void MarkCellDirty(CustomListBox editingControl)
    {
        m_ValueChanged = true;
        EditingControlDataGridView.NotifyCurrentCellDirty(true);
    }

    #endregion

    #region Data

    private DataGridView m_Owner;
    private bool m_ValueChanged;
    private int m_RowIndex;
    private readonly CustomListBox m_EditingControl;

    #endregion
}
