/*
 * Edits polygon masks in a floating panel through two binding sources: one over the masks and one
 * over the points of the selected mask. Inserting or deleting a point changes the point list and
 * then calls `pointsChanged`. Position changes are reported outward through the `maskSelected` and
 * `pointSelected` callbacks. Changing the mask position rebinds the point editor through
 * `BindSelectedMask`.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal partial class MaskEditorForm : FloatingPanel
{
	protected override void CheckVisibility()
	{
		base.CheckVisibility();
		// Runs only the first time the panel is seen visible. It moves the panel to (150,150),
		// restores it if minimized, and then lets the base class clamp the bounds.
		if (!hasBeenPositioned && Visible)
		{
			hasBeenPositioned = true;
			Location = new System.Drawing.Point(150, 150);
			if (GetWindowState() == System.Windows.Forms.FormWindowState.Minimized)
			{
				Restore();
			}
			base.ApplyBoundsClamped(Bounds, false);
		}
	}

	private static void OnGridDataError(object sender, DataGridViewDataErrorEventArgs e)
	{
		// Parsing errors are cancelled and every other error context is left with Cancel false, so
		// badly typed cell text is handled here rather than left to the grid.
		e.Cancel = (e.Context == DataGridViewDataErrorContexts.Parsing);
	}

	private void OnDeletePointClick(object sender, EventArgs e)
	{
		// Deletes the current point, then checks what remains. With three or more points the
		// polygon survives and only the point selection is reported. With fewer, for example a
		// triangle down to two points, the whole current mask is removed.
		if (pointsBindingSource.Count > 0)
		{
			pointsBindingSource.RemoveCurrent();
		}
		if (pointsChanged != null)
		{
			pointsChanged();
		}
		if (pointsBindingSource.Count >= 3)
		{
			OnPointPositionChanged(sender, e);
			return;
		}
		masksBindingSource.RemoveCurrent();
		// Removing the last mask can leave Position one past the end. It is pulled back to the
		// final mask, unless the list is now empty.
		if (masksBindingSource.Position >= masksBindingSource.Count && masksBindingSource.Count > 0)
		{
			masksBindingSource.Position = masksBindingSource.Count - 1;
		}
		removeButton.Enabled = true;
		OnMaskPositionChanged(sender, e);
	}

	private void OnInsertPointClick(object sender, EventArgs e)
	{
		PointF point = (PointF)pointsBindingSource.Current;
		// The neighbouring point wraps around. At position 0 with five points it is index 4, so
		// the new point closes the polygon between the last and first points; for example, (0,0)
		// and (4,2) give (2,1).
		int num = pointsBindingSource.Position - 1;
		if (num < 0)
		{
			num = pointsBindingSource.Count - 1;
		}
		PointF point2 = (PointF)pointsBindingSource[num];
		PointF value = new PointF((point.X + point2.X) * 0.5f, (point.Y + point2.Y) * 0.5f);
		pointsBindingSource.Insert(pointsBindingSource.Position, value);
		pointsBindingSource.Position--;
		if (pointsChanged != null)
		{
			pointsChanged();
		}
	}

	private void OnMaskPositionChanged(object sender, EventArgs e)
	{
		if (maskSelected != null)
		{
			maskSelected(masksBindingSource.Position);
		}
		BindSelectedMask();
	}

	private void OnPointPositionChanged(object sender, EventArgs e)
	{
		if (pointSelected != null)
		{
			pointSelected(pointsBindingSource.Position);
		}
	}

	protected override bool CanResizeHorizontal
	{
		get
		{
			return false;
		}
	}

	private Size GetContentSize()
	{
		// Subtracts a 6-pixel margin from the width, and from the height that is left after the
		// header.
		return new System.Drawing.Size(base.Width - 6, base.Height - base.GetHeaderSize().Height - 6);
	}

	protected override void OnSizeChanged(EventArgs e)
	{
		contentPanel.Visible = (GetWindowState() != System.Windows.Forms.FormWindowState.Minimized);
		contentPanel.Size = GetContentSize();
		base.OnSizeChanged(e);
	}

	protected override string HeaderText
	{
		get
		{
			return "Mask";
		}
	}

	public new void IsMaximizeButtonVisible()
	{
		// Drops the mask set and unbinds the mask list, leaving the editor empty.
		maskSet = null;
		masksBindingSource.DataSource = null;
	}

	public void SetPosition(uint maskIndex, uint? pointIndex)
	{
		// Positions are assigned only when they differ, so an unchanged index does not set the
		// binding source again.
		if (masksBindingSource.Position != maskIndex)
		{
			masksBindingSource.Position = (int)maskIndex;
		}
		if (pointIndex != null && pointIndex.Value != pointsBindingSource.Position)
		{
			pointsBindingSource.Position = (int)pointIndex.Value;
		}
	}

	public void SelectIndex(int index)
	{
		masksBindingSource.Position = index;
		OnMaskPositionChanged(null, new EventArgs());
	}

	private void OnPointsListChanged(object sender, ListChangedEventArgs e)
	{
		previewControl.Refresh();
		// Removal stays allowed while the polygon keeps more than three points, or while another
		// polygon would remain.
		removeButton.Enabled = (pointsBindingSource.Count > 3 || maskSet.Polygons.Count > 1);
	}

	private readonly BindingNavigator navigator;

	private readonly Panel contentPanel;

	private readonly BindingSource pointsBindingSource;

	private readonly BindingSource masksBindingSource;

	private bool hasBeenPositioned;

	private ValueChangedHandler<int> maskSelected;

	private ValueChangedHandler<int> pointSelected;
}
