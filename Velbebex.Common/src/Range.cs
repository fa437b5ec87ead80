/*
 * A generic min/max interval with an optional smallest step, which can also be read untyped
 * through RangeBase. A range can be built from its bounds or converted from another RangeBase with
 * a TypeConverter. Clamp limits a value to the bounds, and Intersection uses it to pull another
 * range's ends inside this one. Equality, hashing and ToString look only at the two bounds.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

[TypeConverterAttribute(typeof(RangeConverter))]
[DebuggerDisplay("[{_min} <-> {_max}]")]
public class Range<T> : RangeBase where T : IComparable<T>
{
	private readonly bool _hasSmallestQuantity;
	private readonly T _max;
	private readonly T _min;
	private readonly T _smallestAbsolute;

	public Range(T min, T max)
	{
		this._min = min;
		this._max = max;
		this._smallestAbsolute = default(T);
		this._hasSmallestQuantity = false;
	}

	public Range(T min, T max, T smallestAbsolute)
	{
		this._min = min;
		this._max = max;
		this._smallestAbsolute = smallestAbsolute;
		this._hasSmallestQuantity = true;
	}


	//
	// Copy from any RangeBase
	//
	public Range(RangeBase copyFrom)
	{
		// The converter is chosen by the source's Min type and converts every bound to T.
		TypeConverter converter = TypeDescriptor.GetConverter(copyFrom.Min.GetType());

		this._min = (T)converter.ConvertTo(copyFrom.Min, typeof(T));
		this._max = (T)converter.ConvertTo(copyFrom.Max, typeof(T));
		this._smallestAbsolute = (T)converter.ConvertTo(copyFrom.SmallestAbsolute, typeof(T));
	}

	object RangeBase.Min
	{
		get
		{
			return this._min;
		}
	}

	object RangeBase.Max
	{
		get
		{
			return this._max;
		}
	}

	object RangeBase.SmallestAbsolute
	{
		get
		{
			return this._smallestAbsolute;
		}
	}

	/// <summary>
	/// Determines whether a value is within this range
	/// </summary>
	/// <param name="value">The value to check for</param>
	/// <returns>True if the supplied value is within the range</returns>
	public bool Contains(T value)
	{
		// The product is zero or negative when value equals a bound or lies between them (two
		// comparisons of opposite sign), so both ends count as inside.
		return (value.CompareTo(this.Min) * value.CompareTo(this.Max)) <= 0;
	}

	public T Min
	{
		get
		{
			return this._min;
		}
	}

	public T Max
	{
		get
		{
			return this._max;
		}
	}

	public T Epsilon
	{
		get
		{
			return this._smallestAbsolute;
		}
	}

	public bool HasSmallestAbsolute
	{
		get
		{
			return this._hasSmallestQuantity;
		}
	}

	public bool IsDegenerate
	{
		get
		{
			T min = this._min;
			return min.CompareTo(this._max) == 0;
		}
	}

	public static Range<T> Empty()
	{
		return new Range<T>(default(T), default(T));
	}

	/// <summary>
	/// Clamps the value through the range
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public T Clamp(T value)
	{
		T clamped = value;
		// A null value is returned unchanged.
		if (!ReferenceEquals(clamped, null))
		{
			if (clamped.CompareTo(this._min) < 0)
			{
				clamped = this._min;
			}
			else if (clamped.CompareTo(this._max) > 0)
			{
				clamped = this._max;
			}
		}

		return clamped;
	}

	/// <summary>
	/// Returns the intersection of two ranges
	/// </summary>
	/// <param name="otherRange"></param>
	/// <returns></returns>
	public Range<T> Intersection(Range<T> otherRange)
	{
		Range<T> result = otherRange;
		if (!ReferenceEquals(otherRange, null))
		{
			// Each end of the other range is clamped into this one, e.g. this [0,10] and other
			// [5,20] give [5,10]. A disjoint other [20,30] gives the degenerate [10,10]. The other
			// range's smallest value is kept.
			T otherMin = this.Clamp(otherRange._min);
			T otherMax = this.Clamp(otherRange._max);
			result = new Range<T>(otherMin, otherMax, otherRange._smallestAbsolute);
		}

		return result;
	}

	public override int GetHashCode()
	{
		int hashcode = this._min == null ? 0 : this._min.GetHashCode();
		// Min's hash plus 29 times max's hash, with null counting as 0.
		hashcode = hashcode + (29 * (this._max == null ? 0 : this._max.GetHashCode()));
		return hashcode;
	}

	public override bool Equals(object obj)
	{
		if (ReferenceEquals(this, obj))
		{
			return true;
		}

		Range<T> otherRange = obj as Range<T>;
		if (Range<T>.ReferenceEquals(otherRange, null))
		{
			return false;
		}

		// Only the bounds are compared; the smallest absolute value has no effect on equality.
		if (!object.Equals(this._min, otherRange._min))
		{
			return false;
		}

		if (!object.Equals(this._max, otherRange._max))
		{
			return false;
		}

		return true;
	}

	public bool IsEqualTo(Range<T> other)
	{
		if (ReferenceEquals(null, other))
		{
			return false;
		}

		if (ReferenceEquals(this, other))
		{
			return true;
		}

		return object.Equals(other._min, this._min) &&
			   object.Equals(other._max, this._max);
	}

	public static bool operator ==(Range<T> left, Range<T> right)
	{
		return Equals(left, right);
	}

	public static bool operator !=(Range<T> left, Range<T> right)
	{
		return !Equals(left, right);
	}

	public static int Width(Range<int> range)
	{
		// Integer widths count both ends, so [3,7] gives 5. The float and double versions return
		// the plain difference.
		return range.Max - range.Min + 1;
	}

	public static float Width(Range<float> range)
	{
		return range.Max - range.Min;
	}

	public static uint Width(Range<uint> range)
	{
		return range.Max - range.Min + 1u;
	}

	public static double Width(Range<double> range)
	{
		return range.Max - range.Min;
	}

	public override string ToString()
	{
		object minimum = this._min;
		object maximum = this._max;
		if (this._min is UnitValue)
		{
			minimum = ((UnitValue)(object)this._min).FormattedValue;
		}

		if (this._max is UnitValue)
		{
			maximum = ((UnitValue)(object)this._max).FormattedValue;
		}

		// "f0" prints no decimals, so double bounds 1.4 and 9.6 print as "1:10".
		return string.Format("{0:f0}:{1:f0}", minimum, maximum);
	}
}
