/*
 * Stores a start and an end UnitValue that may run in either direction, and derives Lower and
 * Upper from them whenever a comparison needs ordered bounds. Intersect, Union and Subtract all
 * work on those ordered bounds and then decide how to orient their result. Union follows the
 * argument's direction, Subtract keeps the argument's direction in each piece, and Intersect
 * returns an existing instance when one range holds the other. Containment checks are inclusive at
 * both ends.
 */
using System;

public class ValueRange
{
    protected readonly UnitValue startValue;
    protected readonly UnitValue endValue;

    public ValueRange(Range<float> range, EngineeringUnit unit)
    {
        startValue = new UnitValue(range.Min, unit);
        endValue = new UnitValue(range.Max, unit);
    }

    public ValueRange(Range<UnitValue> range)
    {
        startValue = range.Min;
        endValue = range.Max;
    }

    public ValueRange(UnitValue start, UnitValue end)
    {
        startValue = start;
        endValue = end;
    }

    public ValueRange(ValueRange range)
    {
        startValue = range.startValue;
        endValue = range.endValue;
    }

    public override bool Equals(object obj)
    {
        ValueRange other = obj as ValueRange;
        return other != null && Equals(other);
    }

    /// <summary>
    /// Matches start with start and end with end, so 0..10 and 10..0 are not equal even though they
    /// cover the same values.
    /// </summary>
    private bool Equals(ValueRange va)
    {
        return UnitValue.Equals(startValue, va.startValue) &&
            UnitValue.Equals(endValue, va.endValue);
    }

    public override int GetHashCode()
    {
        return startValue.GetHashCode() | endValue.GetHashCode();
    }

    public UnitValue Start
    {
        get
        {
            return startValue;
        }
    }

    public UnitValue End
    {
        get
        {
            return endValue;
        }
    }

    /// <summary>
    /// Keeps the stored order rather than Lower and Upper.
    /// </summary>
    public Range<UnitValue> ToBounds()
    {
        return new Range<UnitValue>(startValue, endValue);
    }

    public UnitValue Lower
    {
        get
        {
            // When start and end are equal the start is returned, here and in Upper.
            if (startValue <= endValue)
            {
                return startValue;
            }
            return endValue;
        }
    }

    public UnitValue Upper
    {
        get
        {
            if (startValue >= endValue)
            {
                return startValue;
            }
            return endValue;
        }
    }

    public ValueRange Intersect(ValueRange point)
    {
        //Return the inner range if one contains the other
        if (Contains(point))
        {
            // Returns the argument instance itself, not a copy; since containment is inclusive,
            // two equal ranges take this branch.
            return point;
        }
        else if (point.Contains(this))
        {
            return this;
        }

        //Determine max and min for both ranges
        UnitValue thisMax;
        UnitValue thisMin;
        if (startValue > endValue)
        {
            thisMax = startValue;
            thisMin = endValue;
        }
        else
        {
            thisMax = endValue;
            thisMin = startValue;
        }

        UnitValue otherMax;
        UnitValue otherMin;

        if (point.startValue > point.endValue)
        {
            otherMax = point.startValue;
            otherMin = point.endValue;
        }
        else
        {
            otherMax = point.endValue;
            otherMin = point.startValue;
        }

        // The smaller maximum becomes Start and the larger minimum becomes End, so the overlap runs
        // from high to low.
        return new ValueRange(thisMax > otherMax ? otherMax : thisMax, thisMin > otherMin ? thisMin : otherMin);
    }

    public bool ContainsValue(UnitValue number)
    {
        // Both ends are inclusive and the ordered bounds are used, so a descending 10..0 still
        // contains both 0 and 10.
        return number <= Upper && Lower <= number;
    }

    public ValueRange Union(ValueRange point)
    {
        UnitValue thisUpper = Upper;
        UnitValue otherUpper = point.Upper;
        UnitValue thisLower = Lower;
        UnitValue otherLower = point.Lower;

        // Takes the larger upper and the smaller lower bound, which covers both ranges. For 0..10
        // and 5..20 this gives 0..20.
        UnitValue upper = thisUpper >= otherUpper ? thisUpper : otherUpper;
        UnitValue lower = thisLower <= otherLower ? thisLower : otherLower;

        // A point whose start equals its end counts as descending here, so the result is returned
        // upper first.
        if (point.startValue >= point.endValue)
        {
            //Preserve orientation
            return new ValueRange(upper, lower);
        }
        return new ValueRange(lower, upper);
    }

    /// <summary>
    /// Returns the portions of point that lie outside this range
    /// </summary>
    public ValueRange[] Subtract(ValueRange point)
    {
        UnitValue thisUpper = Upper;
        UnitValue otherUpper = point.Upper;
        UnitValue thisLower = Lower;
        UnitValue otherLower = point.Lower;

        //Deal with the easy cases
        if (otherLower > thisUpper || otherUpper < thisLower)
        {
            // Disjoint: all of point survives, returned as a new range with the same start and
            // end.
            return new ValueRange[] { new ValueRange(point) };
        }
        if (thisLower <= otherLower && thisUpper >= otherUpper)
        {
            // Point lies fully inside this range, so nothing is left and an empty array is
            // returned.
            return new ValueRange[0];
        }

        // Point sticks out only below: for this 0..10 and point -5..5 the result is -5..0.
        if (otherLower < thisLower && otherUpper <= thisUpper)
        {
            return new ValueRange[] {
                point.endValue < point.startValue ? new ValueRange(thisLower, otherLower) : new ValueRange(otherLower, thisLower) };
        }
        // Point sticks out only above; touching counts as overlap, so this 0..10 minus 10..20
        // lands here and returns 10..20, the whole point.
        if (otherUpper > thisUpper && otherLower >= thisLower)
        {
            return new ValueRange[] {
                point.endValue < point.startValue ? new ValueRange(otherUpper, thisUpper) : new ValueRange(thisUpper, otherUpper) };
        }

        // Point extends past both ends, so two pieces are returned, one below and one above this
        // range, each keeping point's direction.
        if (point.endValue < point.startValue)
        {
            return new ValueRange[] { new ValueRange(thisLower, otherLower), 
                new ValueRange(otherUpper, thisUpper) };
        }
        return new ValueRange[] { new ValueRange(otherLower, thisLower), 
            new ValueRange(thisUpper, otherUpper) };
    }

    public bool Contains(ValueRange point)
    {
        // Inclusive on both bounds and independent of direction, so every range contains itself.
        return point.Upper <= Upper && point.Lower >= Lower;
    }

    public override string ToString()
    {
        return "Start " + this.startValue + ", End " + this.endValue;
    }
}
