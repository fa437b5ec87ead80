/*
 * Supplies the comparison, subtraction and near-zero snapping that range code needs for float
 * values.
 */
using System;

/// <summary>
/// Range arithmetic for float values.
/// </summary>
internal class SingleUIntAdapter : IRangeArithmetic<float>
{
    public bool LessThan(float o1, float o2)
    {
        return o1 < o2;
    }

    public float Subtract(float o1, float o2)
    {
        return o1 - o2;
    }

    public float CheckSmallestAbsolute(float value, float smallestAbsolute)
    {
        // With threshold 0.001, 0.0004 becomes 0; a value exactly at the threshold is kept.
        if (Math.Abs(value) < smallestAbsolute)
        {
            return 0f;
        }

        return value;
    }
}
