/*
 * Represents a non-negative time as an integer numerator times a power of ten. Values are
 * normalized on construction so that equal nonzero times have the same fields. Comparisons and
 * division first rescale both operands to a common exponent. Unit conversions go through double
 * arithmetic under a checked cast.
 */
using System;

/// <summary>
/// A fraction using longs
/// </summary>
public struct TimeInterval
{
    private readonly ulong numerator;
    private readonly int exponent;

    /// <summary>
    /// Strips trailing decimal zeros into the exponent: (1500, -9) becomes (15, -7). A zero
    /// numerator is left as given with its exponent.
    /// </summary>
    public TimeInterval (ulong value, int exponent)
    {
        while ((value % 10 == 0) && value > 0)
        {
            value /= 10;
            exponent++;
        }
        this.numerator = value;
        this.exponent = exponent;
    }

    public static TimeInterval FromNanoseconds(ulong ns)
    {
        return new TimeInterval(ns, -9);
    }

    public static TimeInterval FromPicoseconds(ulong ps)
    {
        return new TimeInterval(ps, -12);
    }

    public TimeInterval(int value)
        : this((ulong)value, 0)
    { }

    /// <summary>
    /// Converts to a count of nanoseconds; for example, (15, -7) gives 15 × 10^2 = 1500.
    /// </summary>
    public ulong ToNanoseconds()
    {
        return this.ConvertFractionRelativeToPower(-9);
    }

    /// <summary>
    /// For example, (15, -7) gives 15 × 10^-1 = 1.5 microseconds.
    /// </summary>
    public float TimeUnitsToMicroseconds()
    {
        return (float)(this.numerator * Math.Pow(10d, this.exponent + 6));
    }

    /// <summary>
    /// Convert the fraction to one with the specified exponent
    /// e.g. 1*10^-9 relative to -12 would result in 1000*10^-12
    /// </summary>
    /// <param name="power">Exponent</param>
    /// <returns>numerator of the fraction</returns>
    public ulong ToUnits(int power)
    {
        // Scaling to a coarser power truncates: (15, -7) at power -6 gives 1.5, which becomes 1.
        return this.ConvertFractionRelativeToPower(power);
    }

    public int ToIntUnits(int power)
    {
        // Throws OverflowException when the unit count exceeds int.MaxValue.
        return checked((int)this.ConvertFractionRelativeToPower(power));
    }

    public override int GetHashCode()
    {
        // Consistent with Equals because normalization gives equal nonzero times identical fields.
        return (int)this.numerator + 29 * this.exponent;
    }

    public override bool Equals(object obj)
    {
        if (!(obj is TimeInterval))
        {
            return false;
        }
        return this.MatchesExactly((TimeInterval)obj);
    }

    public static bool IsEqualTo(TimeInterval thisObj, TimeInterval otherObj)
    {
        return thisObj.MatchesExactly(otherObj);
    }

    public static bool IsNotEqualTo(TimeInterval thisObj, TimeInterval otherObj)
    {
        return !thisObj.MatchesExactly(otherObj);
    }

    /// <summary>
    /// Compares the normalized fields, so 1500 ns and 1.5 µs match, since both are stored as (15,
    /// -7).
    /// </summary>
    public bool MatchesExactly(TimeInterval other)
    {
        if (this.numerator != other.numerator) return false;
        if (this.exponent != other.exponent) return false;
        return true;
    }

    /// <summary>
    /// The product is renormalized: (15, -7) × 4 gives 60, stored as (6, -6).
    /// </summary>
    public static TimeInterval Multiply(TimeInterval thisObj, uint factor)
    {
        ulong newNumerator = thisObj.numerator;
        newNumerator *= factor;

        return new TimeInterval(newNumerator, thisObj.exponent);
    }

    /// <summary>
    /// Returns the truncated whole-number ratio. For example, 1 µs / 300 ns compares 10 with 3 at
    /// exponent -7 and gives 3.
    /// </summary>
    public static TimeInterval Divide(TimeInterval thisObj, TimeInterval otherObj)
    {
        ulong x, y;
        ComputeFractionsAtSameExponent(thisObj, out x, otherObj, out y);
        return new TimeInterval(x / y, 0);
    }

    public static bool IsGreaterThan(TimeInterval thisObj, TimeInterval otherObj)
    {
        ulong x, y;
        ComputeFractionsAtSameExponent(thisObj, out x, otherObj, out y);
        return x > y;
    }

    public static bool IsLessThan(TimeInterval thisObj, TimeInterval otherObj)
    {
        ulong x, y;
        ComputeFractionsAtSameExponent(thisObj, out x, otherObj, out y);
        return x < y;
    }

    /// <summary>
    /// Defined as the negation of IsGreaterThan, so equal values return true.
    /// </summary>
    public static bool IsLessThanOrEqual(TimeInterval thisObj, TimeInterval otherObj)
    {
        return !IsGreaterThan(thisObj, otherObj);
    }

    public static bool IsGreaterThanOrEqual(TimeInterval thisObj, TimeInterval otherObj)
    {
        return !IsLessThan(thisObj, otherObj);
    }

    /// <summary>
    /// Scale the fraction with the passed power to a numerator without exponent info
    /// </summary>
    private ulong ConvertFractionRelativeToPower(int power)
    {
        // A positive difference scales the value up and a negative one scales it down; the product
        // is a double.
        int newExponentDifference = this.exponent - power;
        double exponentScaleFactor = Math.Pow(10d, newExponentDifference);

        checked
        {
            // The checked cast throws OverflowException if the scaled double is out of range for
            // ulong.
            ulong newNumerator = (ulong)(this.numerator * exponentScaleFactor);

            return newNumerator;
        }
    }

    /// <summary>
    /// Rescales the operand with the larger exponent so both numerators share the smaller exponent.
    /// </summary>
    private static void ComputeFractionsAtSameExponent(TimeInterval thisObj, out ulong numeratorOne, TimeInterval otherObj, out ulong numeratorTwo)
    {
        numeratorOne = thisObj.numerator;
        numeratorTwo = otherObj.numerator;

        // For (1, -6) and (3, -7) the difference is -1, so the first numerator becomes 10 and the
        // second stays 3.
        int exponentDifference = otherObj.exponent - thisObj.exponent;
        if (exponentDifference < 0)
        {
            numeratorOne = (ulong)(numeratorOne * Math.Pow(10d, -exponentDifference));
        }
        else
        {
            numeratorTwo = (ulong)(numeratorTwo * Math.Pow(10d, exponentDifference));
        }
    }
}
