using System;

/// <summary>
/// Compares floats within a relative tolerance, so 9.9999 and 10 count as equal.
/// </summary>
public static class FloatComparer
{
    private const float RelativeTolerance = 1e-4f;

    public static bool AreEqual(float a, float b)
    {
        return Math.Abs(a - b) <= RelativeTolerance * Math.Max(Math.Abs(a), Math.Abs(b));
    }
}
