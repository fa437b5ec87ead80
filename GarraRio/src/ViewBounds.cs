using System;

/// <summary>
/// The visible window of a graph in axis values (left, top, right, bottom) with the window it
/// starts from, and the factoriser (base and multiplier) its values are shown with. Every change
/// raises Changed.
/// </summary>
internal class ViewBounds
{
	private readonly AxisFactoriser scale;
	private readonly double homeLeft, homeTop, homeRight, homeBottom;
	private double left, top, right, bottom;
	private EventHandler changed;

	public ViewBounds(AxisFactoriser scale, double left, double top, double right, double bottom)
	{
		this.scale = scale;
		homeLeft = this.left = left;
		homeTop = this.top = top;
		homeRight = this.right = right;
		homeBottom = this.bottom = bottom;
	}

	public AxisFactoriser Scale
	{
		get { return scale; }
	}

	public double Left() { return left; }

	public double Top() { return top; }

	public double Right() { return right; }

	public double Bottom() { return bottom; }

	public void SetBounds(double left, double top, double right, double bottom)
	{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
		Invalidate();
	}

	public void SetMinY(double value)
	{
		bottom = value;
		Invalidate();
	}

	public void SetMaxY(double value)
	{
		top = value;
		Invalidate();
	}

	public void Reset()
	{
		SetBounds(homeLeft, homeTop, homeRight, homeBottom);
	}

	public bool IsZoomed()
	{
		return left != homeLeft || top != homeTop || right != homeRight || bottom != homeBottom;
	}

	/// <summary>
	/// Tells the listeners to recompute from the bounds.
	/// </summary>
	public void Invalidate()
	{
		changed?.Invoke(this, EventArgs.Empty);
	}

	public void AddChanged(EventHandler handler)
	{
		changed += handler;
	}

	public void RemoveChanged(EventHandler handler)
	{
		changed -= handler;
	}
}
