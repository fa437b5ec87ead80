using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime;
using Velbebex.Common;
using Velbebex.Common.Properties;
using System.Diagnostics;
using System.Runtime.CompilerServices;

/// <summary>
/// Represents an engineering unit and provides methods for manipulating this unit
/// </summary>
[DebuggerDisplay("EngineeringUnit {FullName} ({ShortName})")]
public class EngineeringUnit
{
	readonly EngineeringUnitType _Type;
	readonly string _FullName;
	readonly string _ShortName;
	readonly bool _IsSIUnit;

	/// <summary>
	/// Constructs a new EngineeringUnit with the given identifiers and flag
	/// to determine whether the SI format should be applied.
	/// </summary>
	public EngineeringUnit(string fullName, string shortName, bool isSIUnit)
	{
		// The public constructor always makes a Custom unit; built-in types come only from the
		// static instances.
		_Type = EngineeringUnitType.Custom;
		_FullName = fullName;
		_ShortName = shortName;
		_IsSIUnit = isSIUnit;
	}

	/// <summary>
	/// Private constructor
	/// </summary>
	EngineeringUnit(string fullName, string shortName, bool isSIUnit, EngineeringUnitType type)
	{
		_Type = type;
		_FullName = fullName;
		_ShortName = shortName;
		_IsSIUnit = isSIUnit;
	}

	public EngineeringUnit(EngineeringUnit unit)
	{
		_Type = unit._Type;
		_FullName = unit._FullName;
		_ShortName = unit._ShortName;
		_IsSIUnit = unit._IsSIUnit;
	}

	public void SaveTo(IDataNode propertyBag)
	{
		propertyBag.SetValue("unittype", _Type);
		// Built-in units are saved by type alone and rebuilt from the lookup on load, so only
		// custom units store their names and SI flag.
		if(_Type == EngineeringUnitType.Custom)
		{
			propertyBag.SetValue("fullname", _FullName);
			propertyBag.SetValue("shortname", _ShortName);
			propertyBag.SetValue("si", _IsSIUnit);
		}
	}

	public static EngineeringUnit Load(IDataNode propertyBag)
	{
		// A missing type defaults to Custom, which then reads the name fields.
		string units = propertyBag.GetString("unittype", EngineeringUnitType.Custom.ToString());
		EngineeringUnitType unitType;
		try
		{
			unitType = (EngineeringUnitType)Enum.Parse(typeof(EngineeringUnitType), units);
		}
		catch (System.FormatException)
		{
			// An unknown or malformed type name is reported as a settings version problem, not a
			// parse error.
			throw new SettingsVersionException();
		}
		catch (ArgumentException)
		{
			throw new SettingsVersionException();
		}

		if (unitType == EngineeringUnitType.Custom)
		{
			string fullName = propertyBag.GetString("fullname", string.Empty);
			string shortName = propertyBag.GetString("shortname", string.Empty);
			// Custom units with no stored SI flag load as SI units.
			bool isSIUnit = propertyBag.GetBool("si", true);

			//if one of the built-in units use them instead
			foreach (var c in UnitLookup)
			{
				if (fullName == c.Value._FullName && shortName == c.Value._ShortName)
				{
					return c.Value;
				}
			}
			return new EngineeringUnit(fullName, shortName, isSIUnit);
		}
		else
		{
			// Throws KeyNotFoundException for types with no entry in UnitLookup.
			return FromType(unitType);
		}
	}

	/// <summary>
	/// Volts
	/// </summary>
	static readonly EngineeringUnit _Volts = new EngineeringUnit(Resources.VoltsFullName,
		Resources.VoltsShortName, true, EngineeringUnitType.Volts);

	/// <summary>
	/// Amperes
	/// </summary>
	static readonly EngineeringUnit _Amps = new EngineeringUnit(Resources.AmperesFullName,
		Resources.AmperesShortName, true, EngineeringUnitType.Amps);

	/// <summary>
	/// Seconds
	/// </summary>
	static readonly EngineeringUnit _Seconds = new EngineeringUnit(Resources.SecondsFullName,
		Resources.SecondsShortName, true, EngineeringUnitType.Seconds);

	/// <summary>
	/// Degrees
	/// </summary>
	static readonly EngineeringUnit _Degrees = new EngineeringUnit(Resources.DegreesFullName,
		Resources.DegreesShortName, false, EngineeringUnitType.Degrees);

	/// <summary>
	/// Hertz
	/// </summary>
	static readonly EngineeringUnit _Hertz = new EngineeringUnit(Resources.HertzFullName,
		Resources.HertzShortName, true, EngineeringUnitType.Hertz);

	/// <summary>
	/// dB
	/// </summary>
	static readonly EngineeringUnit _Decibel = new EngineeringUnit(Resources.DecibelsFullName,
		Resources.DecibelsShortName, false, EngineeringUnitType.Decibel);

	/// <summary>
	/// Ohms
	/// </summary>
	static readonly EngineeringUnit _Ohms = new EngineeringUnit(Resources.OhmsFullName,
		Resources.OhmsShortName, true, EngineeringUnitType.Ohms);

	/// <summary>
	/// Bits/s
	/// </summary>
	static readonly EngineeringUnit _BitsPerSecond = new EngineeringUnit(Resources.BitsPerSecondFullName,
		Resources.BitsPerSecondShortName, true);

	/// <summary>
	/// %
	/// </summary>
	static readonly EngineeringUnit _Percentage = new EngineeringUnit("%",
		"%", false, EngineeringUnitType.Custom);

	/// <summary>
	/// s/div 
	/// </summary>
	static readonly EngineeringUnit _IntervalPerDivision = new EngineeringUnit("seconds/division", "s/div", true, EngineeringUnitType.TimesPerDiv);

	/// <summary>
	/// Dictionary of type to unit mapping
	/// </summary>
	static readonly Dictionary<EngineeringUnitType, EngineeringUnit> UnitLookup = new Dictionary<EngineeringUnitType, EngineeringUnit>();

	/// <summary>
	/// The dictionary is filled here rather than inline so every static unit above is already built
	/// when it is added.
	/// </summary>
	static EngineeringUnit()
	{
		UnitLookup.Add(EngineeringUnitType.Volts, _Volts);
		UnitLookup.Add(EngineeringUnitType.Amps, _Amps);
		UnitLookup.Add(EngineeringUnitType.Seconds, _Seconds);
		UnitLookup.Add(EngineeringUnitType.Hertz, _Hertz);
		UnitLookup.Add(EngineeringUnitType.Decibel, _Decibel);
		UnitLookup.Add(EngineeringUnitType.Degrees, _Degrees);
		UnitLookup.Add(EngineeringUnitType.Ohms, _Ohms);
		// Bits per second is a Custom-type unit keyed under BitsPerSecond, so it saves as Custom
		// with its names.
		UnitLookup.Add(EngineeringUnitType.BitsPerSecond, _BitsPerSecond);
		UnitLookup.Add(EngineeringUnitType.TimesPerDiv, _IntervalPerDivision);
	}

	/// <summary>
	/// Returns true if the given index is a defined <see cref="EngineeringMagnitude"/>.
	/// </summary>
	public static bool IsDefinedMagnitude(int index)
	{
		return Enum.IsDefined(typeof(EngineeringMagnitude), index);
	}

	public static EngineeringUnit FromType(EngineeringUnitType type)
	{
		return UnitLookup[type];
	}

	/// <summary>
	/// Volts
	/// </summary>
	public static EngineeringUnit Volts { get { return _Volts; } }

	/// <summary>
	/// Amperes
	/// </summary>
	public static EngineeringUnit Amps { get { return _Amps; } }

	/// <summary>
	/// Seconds
	/// </summary>
	public static EngineeringUnit Seconds { get { return _Seconds; } }

	/// <summary>
	/// Degrees
	/// </summary>
	public static EngineeringUnit Degrees { get { return _Degrees; } }

	/// <summary>
	/// Hertz
	/// </summary>
	public static EngineeringUnit Hertz { get { return _Hertz; } }

	/// <summary>
	/// dB
	/// </summary>
	public static EngineeringUnit Decibel { get { return _Decibel; } }

	/// <summary>
	/// Ohms
	/// </summary>
	public static EngineeringUnit Ohms { get { return _Ohms; } }

	/// <summary>
	/// Bits/s
	/// </summary>
	public static EngineeringUnit BitsPerSecond { get { return _BitsPerSecond; } }

	/// <summary>
	/// %
	/// </summary>
	public static EngineeringUnit Percent { get { return _Percentage; } }

	/// <summary>
	/// s/div
	/// </summary>
	public static EngineeringUnit TimesPerDivision { get { return _IntervalPerDivision; } }

	/// <summary>
	/// Returns the string that represents the specified <see cref="EngineeringMagnitude"/> multiplier.
	/// </summary>
	/// <param name="multiplier">The <see cref="EngineeringMagnitude"/> being requested.</param>
	/// <returns>The full name string that represents the <see cref="EngineeringMagnitude"/>.</returns>
	public static string FullMagnitudeName(EngineeringMagnitude multiplier)
	{
		// Prefix names always come from the en-US resources, whatever the current culture.
		switch (multiplier)
		{
			case EngineeringMagnitude.Yotta:
				return Resources.ResourceManager.GetString("Magnitudes.Yotta.FullName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Zetta:
				return Resources.ResourceManager.GetString("Magnitudes.Zetta.FullName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Exa:
				return Resources.ResourceManager.GetString("Magnitudes.Exa.FullName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Peta:
				return Resources.ResourceManager.GetString("Magnitudes.Peta.FullName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Tera:
				return Resources.ResourceManager.GetString("Magnitudes.Tera.FullName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Giga:
				return Resources.ResourceManager.GetString("Magnitudes.Giga.FullName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Mega:
				return Resources.ResourceManager.GetString("Magnitudes.Mega.FullName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Kilo:
				return Resources.ResourceManager.GetString("Magnitudes.Kilo.FullName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Unity:
				return Resources.ResourceManager.GetString("Magnitudes.Unity.FullName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Milli:
				return Resources.ResourceManager.GetString("Magnitudes.Milli.FullName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Micro:
				return Resources.ResourceManager.GetString("Magnitudes.Micro.FullName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Nano:
				return Resources.ResourceManager.GetString("Magnitudes.Nano.FullName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Velbebex:
				return Resources.ResourceManager.GetString("Magnitudes.Velbebex.FullName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Femto:
				return Resources.ResourceManager.GetString("Magnitudes.Femto.FullName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Atto:
				return Resources.ResourceManager.GetString("Magnitudes.Atto.FullName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Zepto:
				return Resources.ResourceManager.GetString("Magnitudes.Zepto.FullName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Yocto:
				return Resources.ResourceManager.GetString("Magnitudes.Yocto.FullName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
		}

		// Values outside the listed prefixes give null, which concatenates as an empty prefix in
		// the SI name methods.
		return null;
	}

	/// <summary>
	/// Returns the string that represents the specified <see cref="EngineeringMagnitude"/> multiplier.
	/// </summary>
	/// <param name="multiplier">The <see cref="EngineeringMagnitude"/> being requested.</param>
	/// <returns>The short name string that represents the <see cref="EngineeringMagnitude"/>.</returns>
	public static string ShortMagnitudeName(EngineeringMagnitude multiplier)
	{
		switch (multiplier)
		{
			case EngineeringMagnitude.Yotta:
				return Resources.ResourceManager.GetString("Magnitudes.Yotta.ShortName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Zetta:
				return Resources.ResourceManager.GetString("Magnitudes.Zetta.ShortName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Exa:
				return Resources.ResourceManager.GetString("Magnitudes.Exa.ShortName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Peta:
				return Resources.ResourceManager.GetString("Magnitudes.Peta.ShortName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Tera:
				return Resources.ResourceManager.GetString("Magnitudes.Tera.ShortName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Giga:
				return Resources.ResourceManager.GetString("Magnitudes.Giga.ShortName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Mega:
				return Resources.ResourceManager.GetString("Magnitudes.Mega.ShortName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Kilo:
				return Resources.ResourceManager.GetString("Magnitudes.Kilo.ShortName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Unity:
				return Resources.ResourceManager.GetString("Magnitudes.Unity.ShortName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Milli:
				return Resources.ResourceManager.GetString("Magnitudes.Milli.ShortName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Micro:
				return Resources.ResourceManager.GetString("Magnitudes.Micro.ShortName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Nano:
				return Resources.ResourceManager.GetString("Magnitudes.Nano.ShortName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Velbebex:
				return Resources.ResourceManager.GetString("Magnitudes.Velbebex.ShortName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Femto:
				return Resources.ResourceManager.GetString("Magnitudes.Femto.ShortName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Atto:
				return Resources.ResourceManager.GetString("Magnitudes.Atto.ShortName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Zepto:
				return Resources.ResourceManager.GetString("Magnitudes.Zepto.ShortName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
			case EngineeringMagnitude.Yocto:
				return Resources.ResourceManager.GetString("Magnitudes.Yocto.ShortName", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
		}

		return null;
	}

	/// <summary>
	/// Returns the full name of a unit, in SI format.
	/// </summary>
	public string GetFullSiName(EngineeringMagnitude multiplier)
	{
		// Only SI units can take a magnitude prefix.
		if (!_IsSIUnit) throw new InvalidOperationException("GetFullSIName cannot be called on a non-SI unit");

		string name = _FullName;
		// A magnitude of zero means no prefix, and the name keeps its capital.
		if (multiplier != 0 && name.Length > 0)
		{
			bool firstIsUpper = char.IsUpper(name[0]);
			bool restIsLower = true;
			for (int i = 1; i < name.Length; ++i)
			{
				if (char.IsUpper(name[i]))
				{
					restIsLower = false;
					break;
				}
			}
			// Only a name capitalised on the first letter alone is lowered, so "Volts" becomes
			// "volts" after a prefix while names with more capitals are left as they are.
			if (firstIsUpper && restIsLower)
			{
				name = name.ToLower(System.Globalization.CultureInfo.InvariantCulture);
			}                
		}

		return FullMagnitudeName(multiplier) + name;
	}

	/// <summary>
	/// Returns the short name of a unit, in SI format.
	/// </summary>
	public string GetShortSiName(EngineeringMagnitude multiplier)
	{
		if (!_IsSIUnit) throw new InvalidOperationException("GetShortSIName cannot be called on a non-SI unit");

		return ShortMagnitudeName(multiplier) + _ShortName;
	}

	/// <summary>
	/// The unit type
	/// </summary>
	public EngineeringUnitType Type { get { return _Type; } }

	/// <summary>
	/// Full name of the unit
	/// </summary>
	public string FullName { get { return _FullName; } }

	/// <summary>
	/// Short name of the unit
	/// </summary>
	public string ShortName { get { return _ShortName; } }

	/// <summary>
	/// True if the unit follows SI format
	/// </summary>
	public bool IsSIUnit { get { return _IsSIUnit; } }

	/// <summary>
	/// True if this unit is not in custom format
	/// </summary>
	public bool IsBuiltIn { get { return _Type != EngineeringUnitType.Custom; } }
    
	/// <summary>
	/// Returns the hash-code for this instance
	/// </summary>
	public override int GetHashCode()
	{
		// Throws if either name is null.
		return _FullName.GetHashCode() ^ _ShortName.GetHashCode() ^ _Type.GetHashCode();
	}

	/// <summary>
	/// Compares the obj with the current instance.
	/// </summary>
	/// <param name="obj">The object to compare</param>
	/// <returns>True if both objects are of the same EngineeringUnit, false otherwise.</returns>
	public override bool Equals(object obj)
	{
		if (!(obj is EngineeringUnit))
			return false;
		else
			return EqualsUnit((EngineeringUnit)obj);
	}

	/// <summary>
	/// Compares another instance of this class with the current instance.
	/// </summary>
	/// <param name="unit">The object of type EngineeringUnit that should be compared.</param>
	/// <returns>True if both objects are of the same EngineeringUnit.</returns>
	public bool EqualsUnit(EngineeringUnit unit)
	{
		if (object.ReferenceEquals(null, unit))
			return false;
		else
			return _Type == unit._Type &&
				_FullName == unit._FullName &&
				_ShortName == unit._ShortName &&
				_IsSIUnit == unit._IsSIUnit;
	}

	/// <summary>
	/// Compares the left and right instances for equality.
	/// </summary>
	/// <returns>True if both instances use the same EngineeringUnit.</returns>
	public static bool operator ==(EngineeringUnit left, EngineeringUnit right)
	{
		// Object.Equals is used instead of == to avoid recursing into this operator.
		if (Object.Equals(left, null) && Object.Equals(right, null))
			return true;

		if (Object.Equals(left, null))
			return false;

		return left.EqualsUnit(right);
	}

	/// <summary>
	/// Compares the left and right instances for inequality.
	/// </summary>
	/// <returns>True if both instances don't use the same EngineeringUnit.</returns>
	public static bool operator !=(EngineeringUnit left, EngineeringUnit right)
	{
		return !(left == right);
	}

	public static bool TryFind(string name, out EngineeringUnit unit)
	{
		foreach (var c in UnitLookup.Values)
		{
			// Matches short or full name ignoring case, in dictionary order; only units in
			// UnitLookup are searched.
			if (String.Compare(name, c.ShortName, true) == 0 || String.Compare(name, c.FullName, true) == 0)
			{
				unit = c;
				return true;
			}
		}
		unit = null;
		return false;
	}
}
