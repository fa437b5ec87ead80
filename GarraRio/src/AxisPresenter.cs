/*
 * Lays out one axis in two passes and hands out its panner. Measure recomputes label positions
 * only when the view is dirty or the unit label reports a changed unit. It keeps those positions
 * as grid intervals and sets a pending-arrange flag. Arrange then places the tick labels and the
 * unit label once and clears the flag, so Measure must run before Arrange for a change to show. In
 * fixed mode the positions come from a position provider; otherwise they come from the axis's own
 * layout.
 */
using System;
using System.Collections;
using System.Drawing;

[System.CLSCompliant(false)]
internal partial class AxisPresenter : IDisposable, IAxisPresenter
{
	#region fields

	private readonly AxisView axisView;
	private Axis axis;
	private readonly AxisUnitListener unitLabel;
	private readonly AxisFormatter formatter;
	private readonly bool useFixedPositions;
	private bool needsArrange;
	private float[] gridIntervals;

	#endregion

	public AxisView AxisView
	{
		get
		{
			return axisView;
		}
	}

	public Axis Axis
	{
		get { return axis; }
	}

	public float[] GridIntervals
	{
		get
		{
			return gridIntervals;
		}
	}

	public AxisFormatter Formatter
	{
		get
		{
			return formatter;
		}
	}

	public AxisUnitListener UnitLabel
	{
		get
		{
			return unitLabel;
		}
	}

	#region IAxisInterface
	public void Measure(SizeF graphSize, float extraSpaceForVisibilityTagOnLeft)
	{
		if (axisView.IsDirty || unitLabel.UnitChanged)
		{
			UpdateLabels(graphSize, extraSpaceForVisibilityTagOnLeft);
			needsArrange = true;
			// Clearing the dirty flag here means later Measure calls do nothing until the view or
			// the unit changes again.
			axisView.ClearDirty();
		}
	}

	public void Arrange(PointF graphOrigin, SizeF graphSize)
	{
		if (needsArrange)
		{
			PositionLabels(graphOrigin);
			PositionUnitLabel();
			needsArrange = false;
		}
	}

	private void PositionUnitLabel()
	{
		if (unitLabel != null)
			unitLabel.Position(axis);
	}

	private void PositionLabels(PointF graphOrigin)
	{
		LabelPositioner positioner = new LabelPositioner(axis.Direction, graphOrigin);
		IList labels = axis.Labels;
		if (labels == null)
		{
			return;
		}
		// One positioner, built from the axis direction and graph origin, places every label in
		// turn.
		foreach (AxisLabel label in labels)
		{
			positioner.SetItem(label);
		}
	}

	private void UpdateLabels(SizeF graphSize, float extraSpaceForVisibilityTagOnLeft)
	{
		float[] positions;
		if (useFixedPositions)
		{
			positions = positionProvider.GetPositions(extraSpaceForVisibilityTagOnLeft);
			axis.Update(positions, axisView, graphSize, 4);
		}
		else
		{
			positions = axis.CalculateLayout(axisView, graphSize, 4);
		}
		// These positions are what CreatePainter passes on. Until the first Measure that updates
		// labels, gridIntervals is still null.
		gridIntervals = positions;
	}

	public IList VisibilityTags
	{
		get
		{
			return axis.Labels;
		}
	}

	public AxisPanner CreatePainter(UpdateScope scope, GraphTransform yTransform)
	{
		return axisView.CreatePainter(scope, yTransform, gridIntervals);
	}

	internal void AttachTransform(AxisTransform transform)
	{
		axisView.AttachTransform(transform);
	}

	#endregion

	#region IDisposable Members

	public void Dispose()
	{
		axisView.Dispose();
	}

	#endregion
}
