/*
 * Shows marker readings in a fixed-size floating panel. Its grid has a row for the primary marker
 * pair plus one row per series pair, each holding the first marker's text, the second marker's
 * text, and a difference column with a lock image. On each marker change, UpdateRows refills the
 * primary row, then has the marker group call SetActiveMarkerPair for every series pair; rows are
 * created lazily, and rows whose series no longer has a pair are swept away. A row sits in the
 * grid only while its formatter produced text, and rows are re-sorted whenever one is added or
 * removed. Clicking a lock cell toggles that pair's lock, and the panel is visible only while the
 * grid has rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Velbebex.GarraRio;

internal partial class MarkerGrid : FloatingPanel, IMarkerPairTarget{
    private readonly MarkerGroup markers;
    /// <summary>
    /// Row for markers.PrimaryPair. Rows are matched to pairs by reference, never by content.
    /// </summary>
    private readonly DataGridViewRow primaryRow;
    /// <summary>
    /// Rows keyed by series. A row can be in this map without being in the grid, when its pair has
    /// no formatted text.
    /// </summary>
    private readonly Dictionary<Series, DataGridViewRow> axisRows;
    /// <summary>
    /// When set, the next CheckVisibility that finds rows moves the panel to the top centre of its
    /// parent and then clears the flag.
    /// </summary>
    private bool needsPositioning;
    /// <summary>
    /// Scratch list reused by MonitorMarkerHasUpdated to find series that received no callback.
    /// </summary>
    private readonly List<Series> staleAxes;
    private readonly GraphView graphView;
    private readonly string headerText;
    /// <summary>
    /// Index 1 is shown for a locked pair and index 0 for an unlocked one.
    /// </summary>
    private readonly Image[] lockImages;

    private void OnGridCellClick(object sender, DataGridViewCellEventArgs e){
        // Clicks on header cells report -1 as the row or column index.
        if (e.ColumnIndex < 0 || e.RowIndex < 0){
            return;
        }
        ImageCell cell = grid[e.ColumnIndex, e.RowIndex] as ImageCell;
        if (cell != null) {
            // Both markers belong to one pair, so whichever column resolves gives access to that
            // pair; the lock column itself has no marker.
            AxisSample marker = FindMarker(0, e.RowIndex) ?? FindMarker(1, e.RowIndex);
            if (marker != null) {
                MarkerTextValue text = new MarkerTextValue();
                // The same formatter is reused, and its out-of-range flag is read after each line,
                // so either marker being out of range hides the lock image.
                marker.Pair().Line1().Accept(text);
                bool inactive = text.IsMarkerOutOfDimRange();
                marker.Pair().Line2().Accept(text);
                inactive |= text.IsMarkerOutOfDimRange();
                // The lock is toggled even when its image ends up hidden.
                bool locked = !marker.Pair().Locked();
                marker.Pair().Locked(locked);
                cell.SetCellImage(inactive ? null : lockImages[locked ? 1 : 0]);
                cell.DataGridView.Invalidate();
            }
        }
    }

    protected void OnClearSelectionClicked(object sender, EventArgs e){
        grid.ClearSelection();
        grid.CancelEdit();
    }

    protected void OnCancelEditClicked(object sender, EventArgs e){
        grid.ClearSelection();
        grid.CancelEdit();
    }

    protected override void OnLostFocus(EventArgs e){
        base.OnLostFocus(e);
        grid.CancelEdit();
    }

    protected override bool CanResizeVertical{
        get{
            return false;
        }
    }

    protected override bool CanResizeHorizontal{
        get{
            return false;
        }
    }

    protected override bool UseTitle{
        get{
            return false;
        }
    }

    protected override string HeaderText{
       get{
            return headerText;
        }
    }

    protected override Size ChildSizeAdjust{
        get{
            return new Size(0, -1);
        }
    }

    protected override Rectangle ExtraDragRegion{
        get{
            return new Rectangle(0, 0, grid.Width, grid.ColumnHeadersHeight);
        }
    }

    protected override void Dispose(bool disposing){
        if (disposing){
            grid.Dispose();
            markers.RemoveChangedHandler(OnMarkersChanged);
            markers.DetachListeners();
        }
        base.Dispose(disposing);
    }

    protected override void CheckVisibility(){
        bool flag = Visible;
        bool flag2 = grid.RowCount > 0;
        if (flag2 && needsPositioning){
            // Centres the panel horizontally and places it 5 pixels above the parent's top. For a
            // parent 800 wide and a panel 200 wide, x is 400 - 100 = 300.
            MoveTo(new Point(Parent.Size.Width / 2 - Size.Width / 2, -5));
            needsPositioning = false;
        }
        Visible = flag2;
        // Repaints only when visibility actually changed.
        if (flag != Visible){
            Refresh();
        }
    }

    protected override void OnSizeChanged(EventArgs e){
        // The grid is hidden while the panel is minimised and shown for any other window state.
        grid.Visible = GetWindowState() != FormWindowState.Minimized;
        base.OnSizeChanged(e);
    }

    private bool FillMarkerPairData(){
        MarkerPair range = markers.PrimaryPair;
        return PopulateRowData(range, primaryRow);
    }

    private bool MonitorMarkerHasUpdated(){
        
        // Mark-and-sweep: every known series starts as stale, and each SetActiveMarkerPair
        // callback removes its own series. Whatever remains no longer has a pair in the group.
        staleAxes.Clear();
        staleAxes.AddRange(axisRows.Keys);            
        
        bool updated = markers.SetActiveMarkers(this);

        foreach (Series value in staleAxes){

            DataGridViewRow rowToRemove = axisRows[value];

            // A row may exist only in axisRows if it never had formatted text, so it is removed
            // from the grid only when present there.
            if (grid.Rows.Contains(rowToRemove)){
                grid.Rows.Remove(rowToRemove);
            }

            axisRows.Remove(value);
        }

        // True when a callback added or removed a grid row; removing stale rows here does not set
        // it.
        return updated;
    }

    bool IMarkerPairTarget.SetActiveMarkerPair(Series axisData, MarkerPair markerPair) {

        // We loop thru the axes that are currently active,
        // these are the axes for which we're populating
        staleAxes.Remove(axisData);

        DataGridViewRow newRow;

        // If to marker for this axis doesn't exist
        if (!axisRows.TryGetValue(axisData, out newRow)) {

            // Create a new row
            newRow = new DataGridViewRow();
            // Add a column for the First Marker, Second Marker & Difference
            newRow.CreateCells(grid);
            // Set a default row height
            newRow.Height = 16;
            // Set the row header to be the axis name
            newRow.HeaderCell.Value = axisData.Name();
            // Push the new Row to the list
            axisRows[axisData] = newRow;
            
        }

        // The new row is not added to the grid here. PopulateRowData adds it once it has formatted
        // text and then returns true.
        return PopulateRowData(markerPair, newRow);

    }

    private void OnMarkersChanged(object sender, EventArgs e){
        UpdateRows();
    }

    private void UpdateRows(){
        
        bool flag = false;
        // With no first marker on the primary pair nothing is refilled, but visibility and header
        // names are still updated.
        if (markers.PrimaryPair != null && markers.PrimaryPair.Line1() != null){
            // Set the First & Second Marker values
            flag = FillMarkerPairData();
            flag |= MonitorMarkerHasUpdated();
        }

        // Determines the visibility of the panel
        CheckVisibility();

        // Update the names of the vertical Axes
        foreach (KeyValuePair<Series, DataGridViewRow> axis in axisRows){
            // Names are reapplied on every update, so each header always shows the series' current
            // Name().
            axis.Value.HeaderCell.Value = axis.Key.Name();
        }

        // If a new MarkerPair has been loaded then 
        // sort the rows.
        if (flag){
            // Sorting only after an add or remove keeps the primary row first and series rows in
            // index order, without sorting on every value change.
            grid.Sort(new RowOrderComparer(this));
        }

    }

    private bool PopulateRowData(MarkerPair dimensionFrame, DataGridViewRow row){

        // Assemble the First Marker Information
        MarkerTextValue dimensionTable = new MarkerTextValue();
        // One formatter serves both markers and the difference, so its update count totals every
        // formatted value and decides below whether the row is shown.
        dimensionFrame.Line1().Accept(dimensionTable);
        bool firstUnchanged = Equals(row.Cells[0].Value, dimensionTable.ToString());
        row.Cells[0].Value = dimensionTable.ToString();
        bool firsrow = dimensionTable.IsMarkerOutOfDimRange();

        // Assemble the Second Marker Information
        dimensionFrame.Line2().Accept(dimensionTable);
        bool secondUnchanged = Equals(row.Cells[1].Value, dimensionTable.ToString());
        row.Cells[1].Value = dimensionTable.ToString();
        bool secondrow = dimensionTable.IsMarkerOutOfDimRange();

        // If either text changed while a cell is being edited, the edit is cancelled so the old
        // editor value cannot be committed over the new text.
        if (!firstUnchanged || !secondUnchanged){
            if (row.DataGridView != null &&
                row.DataGridView.CurrentCell != null &&
                row.DataGridView.CurrentCell.IsInEditMode){
                row.DataGridView.CancelEdit();
                row.DataGridView.EndEdit();
            }
        }

        row.Cells[0].ReadOnly = firsrow;
        // Restrict the re-editing of the second marker
        row.Cells[1].ReadOnly = secondrow;

        bool flag4 = firsrow || secondrow;

        // A pair with a marker out of range is forced unlocked; an in-range pair keeps its current
        // lock state.
        dimensionFrame.Locked(dimensionFrame.Locked() && !flag4);

        ((ImageCell)row.Cells[2]).SetCellImage(flag4 ? null : lockImages[dimensionFrame.Locked() ? 1 : 0]);

        // Assemble the Difference Information
        AxisSample.MarkerTextBuilder delta = dimensionFrame.Line1().CreateTextBuilder();
        // Cell 2 below shows the formatter's text after the builder has been given the second
        // marker and then the formatter.
        delta.Add(dimensionFrame.Line2());
        delta.Add(dimensionTable);

        row.Cells[2].Value = dimensionTable.ToString();
        row.Cells[2].ReadOnly = true;

        // Only show rows that have formatted data
        if (dimensionTable.GetUpdateCount() > 0 &&
            !grid.Rows.Contains(row)){
            grid.Rows.Add(row);
            return true;
        }
        // Example: if no Format call reached this formatter, the count stays 0 and a row already
        // in the grid is taken out.
        if (dimensionTable.GetUpdateCount() == 0 &&
            grid.Rows.Contains(row)){
            grid.Rows.Remove(row);
            return true;
        }
        return false;
    }

    private AxisSample FindMarker(int column, int row){

        AxisSample marker = null;

        // Rows are compared by reference; a row that is neither the primary row nor in axisRows
        // yields null.
        DataGridViewRow itemRow = grid.Rows[row];
        
        if ((object) itemRow == (object) primaryRow){
            marker = GetMarker(markers.PrimaryPair, column);
        } else{
            foreach (KeyValuePair<Series, DataGridViewRow> itemMarker in axisRows){
                if ((object) itemMarker.Value == (object) itemRow){
                    marker = GetMarker(markers.GetPairByAxis(itemMarker.Key), column);
                    break;
                }
            }
        }
        return marker;
    }

    private static AxisSample GetMarker(MarkerPair boundaryFrame, int index){
        if (index == 0){
            return boundaryFrame.Line1();
        }
        if (index == 1){
            return boundaryFrame.Line2();
        }
        // Any index other than 0 or 1, such as the difference column, has no marker.
        return null;
    }

    public void PrintTo(DisplaySettings visitor){
        // Printing settings receive the whole marker group rather than the grid's text.
        visitor.SetMarkers(markers);
    }

    private void CloseGrid(){
        grid.Visible = false;
        // Pending edits are committed before every marker's position is reset.
        grid.EndEdit();
        markers.ResetPairs();
    }

    /// <summary>
    /// Orders grid rows for Sort: the primary row first, then series rows by ascending series
    /// index.
    /// </summary>
    private class RowOrderComparer : IComparer{
        private readonly MarkerGrid parent;

        public RowOrderComparer(MarkerGrid parent){
            this.parent = parent;
        }

        public int Compare(object ix, object iy){

            DataGridViewRow row1 = ix as DataGridViewRow;
            DataGridViewRow row2 = iy as DataGridViewRow;

            if (row1 == row2){
                return 0;
            }

            // The primary row sorts first, whichever argument it is.
            if ((object) row1 == (object) parent.primaryRow){
                return -1;
            }


            if ((object) row2 == (object) parent.primaryRow){
                return 1;
            }

            Series axis1 = null;
            Series axis2 = null;

            // A linear search of axisRows finds both rows' series, so each comparison costs time
            // in proportion to the number of series.
            foreach (KeyValuePair<Series, DataGridViewRow> markers in parent.axisRows){

                if ((object) markers.Value == (object) row1){
                    axis1 = markers.Key;
                }
                if ((object) markers.Value == (object) row2){
                    axis2 = markers.Key;
                }
            }

            // A row missing from axisRows cannot be ordered, so Compare throws instead of
            // guessing.
            if (axis1 == null) {
                throw new ArgumentException("Parameter not found in veritcal marker list", "ix");
            }
            if (axis2 == null){
                throw new ArgumentException("Parameter not found in veritcal marker list", "iy");
            }
            
            // Example: series indices 3 and 1 give 2, which places the index 1 row before the
            // index 3 row.
            return axis1.Index() - axis2.Index();

        }

    }
}
