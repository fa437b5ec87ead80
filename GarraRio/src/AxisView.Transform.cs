/*
 * Converts between values and axis positions or sizes through the attached transform, the point
 * scale and the bounds' scale. It also keeps a dirty flag that AxisPresenter reads and clears.
 * Position conversions shift by Bounds.Scale.Base and pass through FromGraph or ToGraph. Size
 * conversions use the multiplier and GraphZoom instead and ignore the base.
 */
using System;

[System.CLSCompliant(false)]
internal partial class AxisView : System.IDisposable
{
	#region fields
	private readonly bool useCursor;
	private ViewBounds bounds;
	private AxisTransform axisTransform;
	private bool isDirty;

	#endregion

	#region methods
	/// <summary>
	/// This saves the transform's state into the given object, and RemoveChangeListener restores it
	/// from that object.
	/// </summary>
	internal void AddChangeListener(AxisState state)
	{
		axisTransform.SaveState(state);
	}

	internal void RemoveChangeListener(AxisState state)
	{
		axisTransform.RestoreState(state);
	}

	public double ValueToPosition(double value)
	{
		double points = FromGraph(pointScale.ToAxisUnits(value));
		double result = axisTransform.ToValue(points) + Bounds.Scale.Base;
		return result;
	}

	public double ValueToSize(double value)
	{
		double points = pointScale.ToAxisUnits(value) / GraphZoom;
		double result = axisTransform.ToValue(points);
		return result / Bounds.Scale.Multiplier;
	}

	public double PositionToValue(double position)
	{
		double pixels = ToGraph(axisTransform.ToPixels(position - Bounds.Scale.Base));
		double result = pointScale.FromAxisUnits(pixels);
		return result;
	}

	public double SizeToValue(double size)
	{
		double scaled = size * Bounds.Scale.Multiplier;
		double pixels = axisTransform.ToPixels(scaled) * GraphZoom;
		double result = pointScale.FromAxisUnits(pixels);
		return result;
	}

	public AxisPanner CreatePainter(UpdateScope scope, GraphTransform yTransform, float[] gridIntervals)
	{
		return new AxisPanner(axisTransform, axisTransform.Extent, scope, yTransform);
	}

	public void ClearDirty()
	{
		isDirty = false;
	}

	/// <summary>
	/// The tick step is the power of ten at or below (Span - Extent) / Step, and Step is the extent
	/// itself. For example, span 1100 and extent 100 give 10, so the step is 10 and 37 snaps to 40.
	/// Span 1000 gives 9, so the step is 1 and 3.6 snaps to 4.
	/// </summary>
	public double SnapToTickStep(double value)
	{
		double range = (Transform.Span - Transform.Extent) / Step;
		double magnitude = Math.Floor(Math.Log10(Math.Abs(range)));
		double step = Math.Pow(10d, magnitude);
		double steps = Math.Round(value / step);
		return steps * step;
	}

	internal void AttachTransform(AxisTransform transform)
	{
		// A null transform is ignored; otherwise its settings are copied into the view's existing
		// transform instance.
		if (transform == null)
		{
			return;
		}
		transform.CopyTo(axisTransform);
	}

	private void MarkDirty()
	{
		isDirty = true;
	}

	private void OnTransformChanged()
	{
		MarkDirty();
	}
	#endregion

	#region properties
	public ViewBounds Bounds
	{
		get
		{
			return bounds;
		}
	}

	public double AnchorPoint
	{
		get
		{
			return axisTransform.AnchorPoint;
		}
	}

	public double Offset
	{
		get
		{
			return axisTransform.Offset;
		}
		set
		{
			axisTransform.Offset = value;
		}
	}

	public double Zoom
	{
		get
		{
			return axisTransform.Zoom;
		}
		set
		{
			axisTransform.Zoom = value;
		}
	}

	public bool IsDirty
	{
		get
		{
			return isDirty;
		}
	}

	public float Step
	{
		get
		{
			return (float)axisTransform.Extent;
		}
		set
		{
			axisTransform.SetExtent(value);
		}
	}

	public AxisTransform Transform
	{
		get
		{
			return axisTransform;
		}
	}
	#endregion
}
