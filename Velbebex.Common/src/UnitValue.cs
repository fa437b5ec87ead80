/*
 * Stores a double, an optional EngineeringUnit and a power-of-ten exponent. The exponent is
 * derived from the number when there is no unit or the unit is SI, set to 0 for any other unit, or
 * taken as given by the second constructor. Value scales the number by that exponent for display,
 * and FormattedValue adds an SI-prefixed name, a plain short name or an E suffix.
 */
using System;
using System.ComponentModel;
using System.Globalization;

/// <summary>
/// A number with its unit, shown with the SI prefix of its engineering exponent (e.g. "1.5 mV").
/// </summary>
[TypeConverter(typeof(Velbebex.Common.DataTypeConverter))]
public struct UnitValue : IComparable<UnitValue>
{
	readonly double _number;
	readonly int _exponent;
	readonly EngineeringUnit _unit;

	public UnitValue(double number, EngineeringUnit unit)
	{
		_number = number;
		_unit = unit;
		_exponent = unit != null && !unit.IsSIUnit ? 0 : EngineeringExponent(number);
	}

	public UnitValue(double number, int exponent)
	{
		_number = number;
		_unit = null;
		_exponent = exponent;
	}

	static int EngineeringExponent(double number)
	{
		if (number == 0 || double.IsNaN(number) || double.IsInfinity(number))
		{
			return 0;
		}
		// Floor of log10 over 3, times 3: 1500 gives 3.18 / 3, floor 1, exponent 3; 0.0015 gives
		// -2.82 / 3, floor -1, exponent -3.
		int exponent = (int)Math.Floor(Math.Log10(Math.Abs(number)) / 3) * 3;
		// Clamped between the exponents of EngineeringMagnitude.Yocto and Yotta.
		return Math.Max((int)EngineeringMagnitude.Yocto, Math.Min((int)EngineeringMagnitude.Yotta, exponent));
	}

	/// <summary>The number scaled to its exponent (the mantissa shown).</summary>
	public float Value
	{
		get { return (float)(_number / Math.Pow(10, _exponent)); }
	}

	public float Number
	{
		get { return (float)_number; }
	}

	public float SIValue
	{
		get { return (float)_number; }
	}

	public int Exponent
	{
		get { return _exponent; }
	}

	public string FormattedValue
	{
		get
		{
			string value = Value.ToString("0.###", CultureInfo.CurrentCulture);
			if (_unit == null)
			{
				// With no unit, 1500 at exponent 3 shows as "1.5E3", and exponent 0 shows the
				// number alone.
				return _exponent == 0 ? value : value + "E" + _exponent;
			}
			// For an SI unit at exponent -3, 0.0015 shows as "1.5" with the unit's short SI name
			// for that magnitude.
			return value + " " + (_unit.IsSIUnit && _exponent != 0 ? _unit.GetShortSiName((EngineeringMagnitude)_exponent) : _unit.ShortName);
		}
	}
	public int CompareTo(UnitValue other)
	{
		return _number.CompareTo(other._number);
	}

	public override bool Equals(object obj)
	{
		// Equality also requires the same unit, while CompareTo and the ordering operators compare
		// only the number.
		return obj is UnitValue && ((UnitValue)obj)._number == _number && ((UnitValue)obj)._unit == _unit;
	}

	public override int GetHashCode()
	{
		return _number.GetHashCode();
	}

	public override string ToString()
	{
		return FormattedValue;
	}

	public static bool operator <(UnitValue left, UnitValue right) { return left._number < right._number; }
	public static bool operator >(UnitValue left, UnitValue right) { return left._number > right._number; }
	public static bool operator <=(UnitValue left, UnitValue right) { return left._number <= right._number; }
	public static bool operator >=(UnitValue left, UnitValue right) { return left._number >= right._number; }

	public static UnitValue operator /(UnitValue left, double divisor)
	{
		// Rebuilds through the first constructor, so the exponent is derived again from the
		// divided number.
		return new UnitValue(left._number / divisor, left._unit);
	}
}
