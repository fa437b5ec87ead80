using System;

/// <summary>
/// A range of values with a step, as the device layer and the spinners use it.
/// </summary>
public class ValueRange<T> : Range<T> where T : IComparable<T>
{
	public ValueRange(T min, T max) : base(min, max)
	{
	}

	public ValueRange(T min, T max, T step) : base(min, max, step)
	{
	}

	public T Minimum()
	{
		return this.Min;
	}

	public T Maximum()
	{
		return this.Max;
	}

	public static bool AreNotEqual(ValueRange<T> left, object right)
	{
		return !object.Equals(left, right);
	}

	public override string ToString()
	{
		return "[" + this.Min + " .. " + this.Max + "]";
	}
}
