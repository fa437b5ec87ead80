using System.Drawing;

/// <summary>
/// GraphView's axes drawn on the back buffer: the plot frame and grid, the time axis' labels under
/// the plot and each series' labels in its axis slot, in its colour.
/// </summary>
internal partial class GraphView
{
	private void DrawAxes(Graphics target) {
		RectangleF plot = PlotBounds;
		if (plot.Width < 1 || plot.Height < 1) {
			return;
		}
		// The pixel origins of the graph's transforms (DrawingFactory): the plot's centre for time, its bottom for values.
		PointF origin = new PointF(plot.Left + plot.Width / 2f, plot.Bottom);
		LabelRenderer labels = new LabelRenderer(target, new ViewSettingsHolder());
		using (Pen grid = new Pen(GetStyle().GridColour)) {
			target.DrawRectangle(grid, plot.X, plot.Y, plot.Width, plot.Height);
			AxisPresenter time = axisSet.TimeAxis();
			foreach (float x in PlaceLabels(time, plot.Size, origin)) {
				target.DrawLine(grid, origin.X + x, plot.Top, origin.X + x, plot.Bottom);
			}
			labels.SetColor(GetStyle().TextColour);
			labels.Render(time.Axis.Labels, new RectangleF(plot.Left, plot.Bottom + 2, plot.Width, 0), time.Axis.Direction, null);
			bool gridDrawn = false;
			foreach (Series series in axisSet.AllSeries()) {
				LayoutItem slot = axisLayout.FindView(series);
				if (slot == null) {
					continue;
				}
				AxisPresenter axis = axisSet.FindRenderer(series);
				float[] rows = PlaceLabels(axis, plot.Size, origin);
				for (int i = 0; !gridDrawn && i < rows.Length; i++) {
					target.DrawLine(grid, plot.Left, origin.Y + rows[i], plot.Right, origin.Y + rows[i]);
				}
				gridDrawn = true;
				labels.SetColor(series.Colour());
				labels.Render(axis.Axis.Labels, slot.Bounds, axis.Axis.Direction, null);
			}
		}
	}

	/// <summary>
	/// Draws the rulers (and their indicators) on the graph's surface over the traces.
	/// </summary>
	private void DrawRulers(Graphics target) {
		System.Collections.Generic.List<IGraphicSelectable> rulers = surface.GetTypes(typeof(AxisSample));
		if (rulers == null) {
			return;
		}
		using (Pen pen = new Pen(GetStyle().TextColour)) {
			pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			foreach (AxisSample ruler in rulers) {
				ruler.Draw(target, pen, System.Windows.Forms.Control.DefaultFont);
			}
		}
	}

	/// <summary>
	/// Draws the trigger's threshold handles that are shown.
	/// </summary>
	private void DrawHandles(Graphics target) {
		System.Collections.Generic.List<IGraphicSelectable> handles = surface.GetTypes(typeof(TriggerThresholdHandle));
		if (handles == null) {
			return;
		}
		foreach (TriggerThresholdHandle handle in handles) {
			handle.Draw(target, GetStyle().Marker);
		}
	}

	/// <summary>
	/// Labels the axis over the plot's size and places its labels from the origin; returns the label positions.
	/// </summary>
	private static float[] PlaceLabels(AxisPresenter presenter, SizeF size, PointF origin) {
		float[] positions = presenter.Axis.CalculateLayout(presenter.AxisView, size, 4);
		LabelPositioner positioner = new LabelPositioner(presenter.Axis.Direction, origin);
		if (presenter.Axis.Labels != null) {
			foreach (AxisLabel label in presenter.Axis.Labels) {
				positioner.SetItem(label);
			}
		}
		return positions;
	}
}
