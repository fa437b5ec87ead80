using System;
using System.Collections.Generic;

/// <summary>
/// The values a measurement gave over the latest captures, at most capacity of them, with their
/// statistics.
/// </summary>
internal class ValueSeries<T> where T : IConvertible
{
	private readonly Queue<T> values = new Queue<T>();
	private readonly int capacity;

	public ValueSeries(int capacity)
	{
		this.capacity = capacity;
	}

	public void Add(T value)
	{
		if (values.Count == capacity)
			values.Dequeue();
		values.Enqueue(value);
	}

	public void Clear()
	{
		values.Clear();
	}

	public int Count { get { return values.Count; } }

	public double Min { get { return Fold(double.MaxValue, Math.Min); } }

	public double Max { get { return Fold(double.MinValue, Math.Max); } }

	public double Average { get { return Fold(0, (a, v) => a + v) / values.Count; } }

	/// <summary>Standard deviation of the values about their average.</summary>
	public double Deviation
	{
		get
		{
			double average = Average;
			return Math.Sqrt(Fold(0, (a, v) => a + (v - average) * (v - average)) / values.Count);
		}
	}

	private double Fold(double seed, Func<double, double, double> step)
	{
		if (values.Count == 0)
			return double.NaN;
		foreach (T value in values)
			seed = step(seed, value.ToDouble(null));
		return seed;
	}
}
