using System.Collections.Generic;

/// <summary>
/// The latest values stored under one key of a measurement store entry, oldest first.
/// </summary>
internal class MeasurementPackets
{
	private readonly List<float> values = new List<float>();

	public int Count { get { return values.Count; } }

	/// <summary>Adds a value, dropping the oldest beyond limit.</summary>
	public void Add(float value, int limit)
	{
		values.Add(value);
		Trim(limit);
	}

	public void Trim(int limit)
	{
		if (values.Count > limit)
			values.RemoveRange(0, values.Count - limit);
	}

	public float[] ToArray()
	{
		return values.ToArray();
	}

	public void ClearAllFiles()
	{
		values.Clear();
	}
}
