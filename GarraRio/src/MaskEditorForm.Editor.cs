using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

/// <summary>
/// MaskEditorForm's controls: the mask's polygons to pick from, the points of the picked polygon in
/// a grid with insert/delete, and a preview of the mask.
/// </summary>
internal partial class MaskEditorForm
{
	private Mask maskSet;
	private readonly ToolStripButton removeButton;
	private readonly Panel previewControl;
	private readonly DataGridView grid;
	private readonly ComboBox masks;

	/// <summary> Raised when points are inserted or deleted </summary>
	public event Action pointsChanged;

	public MaskEditorForm()
	{
		pointsBindingSource = new BindingSource();
		masksBindingSource = new BindingSource();
		contentPanel = new Panel { Size = new Size(220, 260) };

		masks = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top, DataSource = masksBindingSource, FormattingEnabled = true };
		masks.Format += delegate(object sender, ListControlConvertEventArgs e) { e.Value = "Polygon " + (masksBindingSource.IndexOf(e.ListItem) + 1); };

		navigator = new BindingNavigator(false) { BindingSource = pointsBindingSource, Dock = DockStyle.Top };
		ToolStripButton insertButton = new ToolStripButton("Insert");
		insertButton.Click += OnInsertPointClick;
		removeButton = new ToolStripButton("Delete");
		removeButton.Click += OnDeletePointClick;
		navigator.Items.AddRange(new ToolStripItem[] { navigator.PositionItem = new ToolStripTextBox { AutoSize = false, Width = 40 }, navigator.CountItem = new ToolStripLabel(), insertButton, removeButton });

		grid = new DataGridView { Dock = DockStyle.Top, Height = 110, AutoGenerateColumns = false, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, DataSource = pointsBindingSource };
		grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "X", DataPropertyName = "X", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
		grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Y", DataPropertyName = "Y", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
		grid.DataError += OnGridDataError;
		grid.CellValidating += OnCellValidating;

		previewControl = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
		previewControl.Paint += OnPreviewPaint;

		contentPanel.Controls.AddRange(new Control[] { previewControl, grid, navigator, masks });
		masksBindingSource.PositionChanged += OnMaskPositionChanged;
		pointsBindingSource.PositionChanged += OnPointPositionChanged;
		pointsBindingSource.PositionChanged += delegate { previewControl.Refresh(); };
		pointsBindingSource.ListChanged += OnPointsListChanged;
		SetMaximizeButtonVisible(false);
		SetRaiseOnPress(true);
		SetAutoFitToChild(true);
		AttachChildControl(contentPanel);
	}

	/// <summary>
	/// Edits the polygons of the mask.
	/// </summary>
	public void SetMask(Mask mask)
	{
		maskSet = mask;
		masksBindingSource.DataSource = mask.Polygons;
		// Mono fills a bound combo box only when its binding context changes, which putting this
		// panel on a window does not raise: the panel's own is handed to it.
		masks.BindingContext = BindingContext;
		BindSelectedMask();
	}

	/// <summary>
	/// The picked polygon, read by position: the list may be resetting while the position changes.
	/// </summary>
	private Polyline CurrentPolygon
	{
		get
		{
			int position = masksBindingSource.Position;
			return position >= 0 && position < masksBindingSource.Count ? masksBindingSource[position] as Polyline : null;
		}
	}

	private void BindSelectedMask()
	{
		Polyline polygon = CurrentPolygon;
		// Without a polygon there are no points to edit, and nothing listens for the empty list.
		pointsBindingSource.RaiseListChangedEvents = polygon != null;
		pointsBindingSource.DataSource = polygon == null ? null : (object)polygon.Points;
		pointsBindingSource.RaiseListChangedEvents = true;
		previewControl.Refresh();
	}

	/// <summary>
	/// The points are values, so an edited coordinate is written back to the polygon, once the grid
	/// has ended the edit (the grid's rows are rebuilt by the write). Mono's grid raises no
	/// CellParsing; both grids raise CellValidating with the text typed.
	/// </summary>
	private void OnCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
	{
		Polyline polygon = CurrentPolygon;
		if (polygon == null || !grid.IsCurrentCellInEditMode || !float.TryParse(Convert.ToString(e.FormattedValue), NumberStyles.Float, CultureInfo.CurrentCulture, out float value))
		{
			return;
		}
		int row = e.RowIndex;
		bool x = e.ColumnIndex == 0;
		grid.BeginInvoke((MethodInvoker)delegate
		{
			PointF point = polygon[row];
			polygon.SetPoint(row, x ? new PointF(value, point.Y) : new PointF(point.X, value));
		});
	}

	/// <summary>
	/// Draws every polygon fitted to the preview; the picked polygon and point are highlighted.
	/// </summary>
	private void OnPreviewPaint(object sender, PaintEventArgs e)
	{
		if (maskSet == null || maskSet.PolygonCount == 0)
		{
			return;
		}
		// A region unbounded on a side (Min/Max, infinite) reaches the preview's edge there.
		float left = float.MaxValue, top = float.MaxValue, right = float.MinValue, bottom = float.MinValue;
		foreach (Polyline polygon in maskSet.Polygons)
		{
			for (int i = 0; i < polygon.Count; i++)
			{
				if (!float.IsInfinity(polygon[i].X))
				{
					left = Math.Min(left, polygon[i].X);
					right = Math.Max(right, polygon[i].X);
				}
				if (!float.IsInfinity(polygon[i].Y))
				{
					top = Math.Min(top, polygon[i].Y);
					bottom = Math.Max(bottom, polygon[i].Y);
				}
			}
		}
		RectangleF bounds = RectangleF.FromLTRB(left, top, Math.Max(left, right), Math.Max(top, bottom));
		float sx = (previewControl.Width - 8) / Math.Max(bounds.Width, float.Epsilon);
		float sy = (previewControl.Height - 8) / Math.Max(bounds.Height, float.Epsilon);
		foreach (Polyline polygon in maskSet.Polygons)
		{
			if (polygon.Count < 2)
			{
				continue;
			}
			PointF[] points = new PointF[polygon.Count];
			for (int i = 0; i < points.Length; i++)
			{
				float px = Math.Max(bounds.Left, Math.Min(bounds.Right, polygon[i].X)), py = Math.Max(bounds.Top, Math.Min(bounds.Bottom, polygon[i].Y));
				points[i] = new PointF(4 + (px - bounds.Left) * sx, previewControl.Height - 4 - (py - bounds.Top) * sy);
			}
			bool current = ReferenceEquals(polygon, CurrentPolygon);
			using (Brush brush = new SolidBrush(Color.FromArgb(96, current ? Color.Red : Color.Gray)))
			{
				e.Graphics.FillPolygon(brush, points);
			}
			e.Graphics.DrawPolygon(current ? Pens.Red : Pens.Gray, points);
			if (current && pointsBindingSource.Position >= 0 && pointsBindingSource.Position < points.Length)
			{
				PointF p = points[pointsBindingSource.Position];
				e.Graphics.FillRectangle(Brushes.Black, p.X - 2, p.Y - 2, 5, 5);
			}
		}
	}
}
