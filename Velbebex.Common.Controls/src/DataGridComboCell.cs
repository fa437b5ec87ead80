/*
 * Defines a text-box grid cell whose editor is a DataGridComboEditingPanel. When editing starts,
 * the base setup runs first, then the editor's picker is refilled from the owning
 * DataGridComboColumn's ItemSource and set to the cell's current value. Formatted values are
 * strings while the declared value type is T0, and new rows default to an empty string.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

public class DataGridComboCell<T0> : DataGridViewTextBoxCell where T0 : class
{
    public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
    {
        base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
        this.SyncEditingControl();
        return;
    }
    
    public void SyncEditingControl()
    {
        // Both lookups go through the grid's current cell, so this expects to run while that cell
        // is in edit mode; either cast yields null when the grid holds a different editor or
        // column type, and then nothing changes.
        DataGridComboEditingPanel<T0> bh = this.DataGridView.EditingControl as DataGridComboEditingPanel<T0>;
        DataGridComboColumn<T0> by = this.DataGridView.Columns[this.DataGridView.CurrentCell.ColumnIndex] as DataGridComboColumn<T0>;
        if (by != null && bh != null && by.ItemSource != null)
        {
            bh.PickerItems.Clear();
            bh.PickerItems.AddRange(by.ItemSource.ToArray());
            // Equality is tried first; if it fails and the value is a string, the first item whose
            // ToString equals it wins, e.g. items [A, B] with value "B" gives index 1.
            int bz = bh.PickerItems.IndexOf(this.Value);
            if (bz < 0)
            {
                string ch = this.Value as string;
                if (ch != null)
                {
                    for (int cz = 0; cz < bh.PickerItems.Count; cz++)
                    {
                        if (bh.PickerItems[cz].ToString() != ch)
                        {
                            continue;
                        }
                        bz = cz;
                        break;
                    }
                }
            }
            // An unmatched value selects the first item, so an empty-string new row opens on index
            // 0; the index stays -1 only for an empty list, and Text is then left unchanged.
            if (bz < 0 && bh.PickerItems.Count > 0)
            {
                bz = 0;
            }
            bh.SelectedIndex = bz;
            if (bz >= 0)
            {
                bh.Text = bh.PickerItems[bz].ToString();
            }
        }
        return;
    }

    public override Type FormattedValueType
    {
        get
        {
            return typeof(string);
        }
    }

    public override Type EditType
    {
        get
        {
            return typeof(DataGridComboEditingPanel<T0>);
        }
    }

    public override Type ValueType
    {
        get
        {
            return typeof(T0);
        }
    }

    public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
    {
        return !(formattedValue is T0) ? string.Empty : formattedValue.ToString();
    }

    public override object  DefaultNewRowValue
    {
        get
        {
            return string.Empty;
        }
    }
}
