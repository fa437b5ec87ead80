/*
 * A panel that hosts a CustomListBox docked to fill it and serves as the grid's editing control
 * for combo cells. The owning cell fills and positions the picker through PickerItems and
 * SelectedIndex. A selection change in the picker is forwarded to the current column's
 * SelectedIndexChanged event, and a value change marks the cell dirty and ends the edit at once.
 * The grid reads the edited value back from the picker's GetValue, while assignments to the
 * formatted value are ignored.
 */
using System.Drawing;
using System.Windows.Forms;

public class DataGridComboEditingPanel<T0> : Panel, IDataGridViewEditingControl where T0 : class
{
    private DataGridView dataGridView;
    private bool valueChanged;
    private int rowIndex;
    private readonly CustomListBox picker;
    public DataGridComboEditingPanel()
    {
        this.picker = new CustomListBox();
        this.picker.Dock = DockStyle.Fill;
        this.picker.b(true);
        this.picker.SelectedIndexChanged(new ChangeHandler2<CustomListBox>(this.OnPickerSelectionChanged));
        this.picker.ValueChanged(new ChangeHandler2<CustomListBox>(this.CommitPickerValue));
        this.Controls.Add(this.picker);
        return;
    }

    private void OnPickerSelectionChanged(CustomListBox bh)
    {
        // Without a grid there is no current cell or column to report to, so the change is
        // dropped.
        if (this.dataGridView == null)
        {
            return;
        }
        DataGridComboColumn<T0> by = this.dataGridView.Columns[this.dataGridView.CurrentCell.ColumnIndex] as DataGridComboColumn<T0>;
        if (by != null)
        {
            by.RaiseSelectedIndexChanged(bh, this.dataGridView.CurrentCell.RowIndex);
        }
        return;
    }

    public object EditingControlFormattedValue
    {
        get
        {
            return this.picker.GetValue();
        }
        
        // The assigned value is discarded; the picker's items and selection are set by the cell's
        // SyncEditingControl instead.
        set
        {
            return;
        }
    }
    
    public int SelectedIndex
    {
        get
        {
            return this.picker.GetSelectedIndex();
        }

        set
        {
            this.picker.SetSelectedIndex(value);
        }
    }
    
    public ListBox.ObjectCollection PickerItems
    {
        get
        {
            return this.picker.GetItems();
        }
    }
    
    public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
    {
        return this.EditingControlFormattedValue;
    }
    
    public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
    {
        this.Font = dataGridViewCellStyle.Font;
        return;
    }

    public int EditingControlRowIndex
    {
        get
        {
            return this.rowIndex;
        }
        
        set
        {
            this.rowIndex = value;
            return;
        }
    }
    
    public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
    {

        // Modifier bits are stripped so that, for example, Shift+Down is treated as Down;
        // navigation keys always stay with the picker, and other keys go to it only when the grid
        // does not claim them.
        key &= Keys.KeyCode;
        switch (key)
        {
            case Keys.PageUp:
            case Keys.PageDown:
            case Keys.End:
            case Keys.Home:
            case Keys.Up:
            case Keys.Down:
            {
                return true;
            }
            default:
            {
                return !dataGridViewWantsInputKey;
            }
        }
    }
    
    public void PrepareEditingControlForEdit(bool selectAll)
    {
        return;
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
            return this.dataGridView;
        }
        
        set
        {
            this.dataGridView = value;
            return;
        }
    }
    
    public bool EditingControlValueChanged
    {
        get
        {
            return this.valueChanged;
        }
        
        set
        {
            this.valueChanged = value;
            return;
        }
    }
    
    public Cursor EditingPanelCursor
    {
        get
        {
            return base.Cursor;
        }
    }
    
    protected void CommitPickerValue(CustomListBox bh)
    {
        // The flag is set before NotifyCurrentCellDirty so the grid sees a pending change, and
        // EndEdit then commits it by reading GetEditingControlFormattedValue and passing it
        // through the cell's ParseFormattedValue.
        this.valueChanged = true;
		this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
        this.EditingControlDataGridView.EndEdit();
        return;
    }
}
