/*
 * A grid cell that works like the combo cell, but uses DataGridEditingPanel as its editor and
 * takes its items from a DataGridListColumn's GetDataSource. On each edit start it refills the
 * editor's list and selects the item matching the cell value, first by equality and then by string
 * text. The declared value type is T0 while formatted values are strings, and new rows start with
 * an empty string.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

public class DataGridListCell<T0> : DataGridViewTextBoxCell where T0 : class
{
    public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
    {
        base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
        this.SyncEditingControl();
        return;
    }
    
    public void SyncEditingControl()
    {
        DataGridEditingPanel<T0> bh = this.DataGridView.EditingControl as DataGridEditingPanel<T0>;
        DataGridListColumn<T0> by = this.DataGridView.Columns[this.DataGridView.CurrentCell.ColumnIndex] as DataGridListColumn<T0>;
        // The column's item list comes from GetDataSource(); without one or without the right editor the
        // editor is untouched.
        if (by != null && bh != null && by.GetDataSource() != null)
        {
            bh.GetItems().Clear();
            bh.GetItems().AddRange(by.GetDataSource().ToArray());
            // A string value such as "Red" that is not itself one of the items still matches the
            // first item whose ToString is "Red".
            int bz = bh.GetItems().IndexOf(this.Value);
            if (bz < 0)
            {
                string ch = this.Value as string;
                if (ch != null)
                {
                    for (int cz = 0; cz < bh.GetItems().Count; cz++)
                    {
                        if (bh.GetItems()[cz].ToString() != ch)
                        {
                            continue;
                        }
                        bz = cz;
                        break;
                    }
                }
            }
            // There is no fallback to the first item here, so an unmatched value passes -1 on to
            // SetSelectedIndex.
            bh.SetSelectedIndex(bz);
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
            return typeof(DataGridEditingPanel<T0>);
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
        // A T0 value yields its ToString text; any other input, including null, yields an empty
        // string.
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
