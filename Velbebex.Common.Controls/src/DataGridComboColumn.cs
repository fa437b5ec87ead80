/*
 * A grid column that owns the item list its combo cells copy into their editors, and that relays
 * picker selection changes to subscribers along with the edited row index. The editing panel calls
 * RaiseSelectedIndexChanged, and handlers attached through SelectedIndexChanged receive the picker
 * and the row.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

public class DataGridComboColumn<T0> : DataGridViewColumn where T0 : class
{
    private ItemClickHandler<CustomListBox, int> selectedIndexChanged;
    private List<object> itemSource;

    public event ItemClickHandler<CustomListBox, int> SelectedIndexChanged
    {
        // Synchronized accessors lock on the column instance, so concurrent add and remove calls
        // cannot drop a handler.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.selectedIndexChanged = (ItemClickHandler<CustomListBox, int>) Delegate.Combine(this.selectedIndexChanged, value);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.selectedIndexChanged = (ItemClickHandler<CustomListBox, int>) Delegate.Remove(this.selectedIndexChanged, value);
        }
    }
    
    public DataGridComboColumn() : base(new DataGridComboCell<T0>())
    {
        return;
    }

	public DataGridComboColumn(string name, List<object> source) : this()
	{
        // The list is kept by reference; the cell copies it with ToArray only when editing starts,
        // so later changes show up at the next edit.
        this.itemSource = source;
		this.HeaderText = name;
	}

	public List<object> ItemSource
    {
        get
        {
            return this.itemSource;
        }

        set
        {
            this.itemSource = value;
        }
    }

	public override DataGridViewCell CellTemplate
    {
        get
        {
            return base.CellTemplate;
        }
        
        set
        {
            if ((value != null) && !value.GetType().IsAssignableFrom(typeof(DataGridComboCell<T0>)))
            {
                throw new InvalidCastException("Must be a DataGridComboCell");
            }
            base.CellTemplate = value;
            return;
        }
    }
    
    internal void RaiseSelectedIndexChanged(CustomListBox picker, int rowIndex)
    {
        // With no handler attached the call does nothing.
        if (this.selectedIndexChanged != null)
        {
            this.selectedIndexChanged.Invoke(picker, rowIndex);
        }
        return;
    }
}
