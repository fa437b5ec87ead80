/*
 * Unsigned integer arithmetic used by range rules to compare, subtract and zero out small values.
 */
using System;

internal class UIntDataTypeAdapter : IRangeArithmetic<UInt32>
{
    public bool LessThan(UInt32 o1, UInt32 o2)
    {
        return (o1 < o2);
    }

    public UInt32 Subtract(UInt32 o1, UInt32 o2)
    {
        return o1 - o2;
    }

    public UInt32 CheckSmallestAbsolute(UInt32 value, UInt32 smallestAbsolute)
    {
        // Math.Abs has no uint overload, so the value widens to long and its magnitude is the
        // value itself; for example, 3 with smallestAbsolute 5 returns 0.
        if (Math.Abs(value) < smallestAbsolute)
        {
            return 0;
        }

        return value;
    }
}
