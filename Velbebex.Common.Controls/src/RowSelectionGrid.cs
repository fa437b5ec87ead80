/*
 * A grid that keeps only the row chosen by SelectRow selected, resetting the selection after any
 * change such as a user click. Window messages with code 7 are dropped before they reach the base
 * handler.
 */
using System;
using System.Windows.Forms;

public class RowSelectionGrid : ExtendedDataGridView
{
    private int selectedRowIndex;
    private bool updatingSelection;
    public RowSelectionGrid()
    {
        this.selectedRowIndex = -1;
        this.MultiSelect = true;
        return;
    }

    protected override void WndProc(ref Message m)
    {
        if (m.Msg != 7)
        {
            base.WndProc(ref m);
        }
        return;
    }
    
    protected override void OnSelectionChanged(EventArgs e)
    {
        if (!this.updatingSelection)
        {
            // The flag blocks re-entry, because setting row.Selected raises SelectionChanged
            // again; subscribers are notified once, after all rows are set.
            this.updatingSelection = true;
            foreach (DataGridViewRow row in this.Rows)
            {
                row.Selected = row.Index == this.selectedRowIndex;
            }
            this.updatingSelection = false;
            base.OnSelectionChanged(e);
        }
        return;
    }
    
    public void SelectRow(int rowIndex)
    {
        // Passing -1 or an index past the last row clears every selection.
        this.selectedRowIndex = rowIndex;
        this.OnSelectionChanged(EventArgs.Empty);
        return;
    }
}
