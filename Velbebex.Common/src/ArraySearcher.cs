using System;

/// <summary>
/// Finds the index of the sample at or below a value, set up by a NumberArray for its own kind.
/// </summary>
public class ArraySearcher
{
	float _start;
	float _interval;
	float[] _values;

	public void ConfigureEquidistant(float start, float interval)
	{
		_start = start;
		_interval = interval;
		_values = null;
	}

	public void ConfigureNonEquidistant(float[] values)
	{
		_values = values;
	}

	public int IndexOf(float value)
	{
		if (_values == null)
		{
			return (int)Math.Floor((value - _start) / _interval);
		}
		int index = Array.BinarySearch(_values, value);
		return index >= 0 ? index : ~index - 1;
	}
}
