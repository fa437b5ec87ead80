using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Velbebex.GarraRio;

/// <summary>
/// MarkerGrid's construction: a row per ruler pair (the time rulers, then each axis's) with the
/// two ruler values, which can be typed to move the rulers, and their difference with the pair's
/// lock.
/// </summary>
internal partial class MarkerGrid
{
    private readonly DataGridView grid;

    public MarkerGrid(GraphView view, MarkerGroup markerGroup){
        graphView = view;
        markers = markerGroup;
        headerText = "Rulers";
        axisRows = new Dictionary<Series, DataGridViewRow>();
        staleAxes = new List<Series>();
        needsPositioning = true;
        lockImages = new Image[] { new Bitmap(12, 12), new Bitmap(12, 12) };
        grid = new DataGridView{
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            AllowUserToResizeRows = false,
            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
            ColumnHeadersHeight = 18,
            RowHeadersWidth = 70,
            ScrollBars = ScrollBars.None,
            Size = new Size(330, 38)
        };
        grid.Columns.Add(new DataGridViewTextBoxColumn{ HeaderText = "Ruler 1" });
        grid.Columns.Add(new DataGridViewTextBoxColumn{ HeaderText = "Ruler 2" });
        grid.Columns.Add(new ImageColumn{ HeaderText = "Difference" });
        grid.CellClick += OnGridCellClick;
        grid.CellEndEdit += OnCellEndEdit;
        grid.RowsAdded += delegate { grid.Height = grid.ColumnHeadersHeight + grid.Rows.GetRowsHeight(DataGridViewElementStates.None) + 2; };
        grid.RowsRemoved += delegate { grid.Height = grid.ColumnHeadersHeight + grid.Rows.GetRowsHeight(DataGridViewElementStates.None) + 2; };
        primaryRow = new DataGridViewRow();
        primaryRow.CreateCells(grid);
        primaryRow.Height = 16;
        AttachChildControl(grid);
        markers.AddChangedHandler(OnMarkersChanged);
        UpdateRows();
    }

    /// <summary>
    /// A number typed into a ruler's cell places that ruler at it, in the axis's units.
    /// </summary>
    private void OnCellEndEdit(object sender, DataGridViewCellEventArgs e){
        AxisSample marker = FindMarker(e.ColumnIndex, e.RowIndex);
        double value;
        if (marker != null && double.TryParse(Convert.ToString(grid[e.ColumnIndex, e.RowIndex].Value), out value)){
            marker.SetValue(value);
        }
    }
}
