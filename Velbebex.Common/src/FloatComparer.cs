using System;

/// <summary>
/// Compares floats within a relative tolerance of one part in ten thousand.
/// </summary>
public static class FloatComparer
{
	public static bool AreEqual(float left, float right)
	{
		return Math.Abs(left - right) <= 1e-4f * Math.Max(Math.Abs(left), Math.Abs(right));
	}
}
