/*
 * Integer arithmetic used by range rules to compare, subtract and zero out small values.
 */
using System;

internal class IntDataTypeAdapter : IRangeArithmetic<Int32>
{
    public bool LessThan(Int32 o1, Int32 o2)
    {
        return (o1 < o2);
    }

    public Int32 Subtract(Int32 o1, Int32 o2)
    {
        return o1 - o2;
    }

    /// <summary>
    /// Snaps small magnitudes to zero: value -3 with smallestAbsolute 5 returns 0, and 7 returns 7.
    /// </summary>
    public Int32 CheckSmallestAbsolute(Int32 value, Int32 smallestAbsolute)
    {
        if (Math.Abs(value) < smallestAbsolute)
        {
            return 0;
        }

        return value;
    }
}
