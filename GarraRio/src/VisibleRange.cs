using System;

/// <summary>
/// The values shown between the ends of an axis. Stored (normalised) values include the
/// factoriser's base and stay inside the visible ends; real values are relative to the base.
/// </summary>
internal class VisibleRange
{
	private readonly double start, end, origin;

	public VisibleRange(double first, double second, double origin)
	{
		start = Math.Min(first, second);
		end = Math.Max(first, second);
		this.origin = origin;
	}

	public double Minimum
	{
		get { return start - origin; }
	}

	public double Maximum
	{
		get { return end - origin; }
	}

	public double ToRealValue(double value)
	{
		return value - origin;
	}

	public double Normalise(double value)
	{
		return Math.Max(start, Math.Min(end, value + origin));
	}
}
