/*
 * CompareTo orders by number alone, and ToString appends the unit name when there is one. TryParse
 * strips the text in order: first the unit name, then at most one magnitude suffix, then it parses
 * the rest as a current-culture number. The scaled number is stored as a float.
 */
using System;
using System.Globalization;

/// <summary>
/// A number in a unit, such as 2.5 mV. Parsing accepts a magnitude letter after the number
/// ("5 k" is 5000) and the unit's own name.
/// </summary>
public class EngineeringValue : IComparable<EngineeringValue>
{
    private readonly float value;
    private readonly UnitSymbols units;

    public EngineeringValue(float number, UnitSymbols units)
    {
        value = number;
        this.units = units;
    }

    public float Value => value;

    public UnitSymbols Units => units;

    public int CompareTo(EngineeringValue other)
    {
        // A null other makes this value larger. Units are not compared, so 1 V and 1 A are equal.
        return ReferenceEquals(other, null) ? 1 : value.CompareTo(other.value);
    }

    public override string ToString()
    {
        return units.IsNone ? value.ToString(CultureInfo.CurrentCulture) : value + " " + units.Name;
    }

    public static bool TryParse(string s, out EngineeringValue result, UnitSymbols units)
    {
        result = null;
        if (s == null)
            return false;
        s = s.Trim();
        // The unit is removed only when it ends the text exactly, matched case-sensitively.
        if (!units.IsNone && s.EndsWith(units.Name, StringComparison.Ordinal))
            s = s.Substring(0, s.Length - units.Name.Length).TrimEnd();
        double scale = 1;
        // "u" is handled apart from the enum. So "2.5 uV" with unit V becomes "2.5", scaled to
        // 2.5e-6.
        if (s.EndsWith("u", StringComparison.Ordinal))
        {
            scale = 1e-6;
            s = s.Substring(0, s.Length - 1).TrimEnd();
        }
        else
        {
            // The first magnitude whose short name ends the text wins. Its enum value is used as
            // the power of ten.
            foreach (EngineeringMagnitude m in Enum.GetValues(typeof(EngineeringMagnitude)))
            {
                string prefix = UnitSymbols.ShortMagnitudeName(m);
                if (!string.IsNullOrEmpty(prefix) && s.EndsWith(prefix, StringComparison.Ordinal))
                {
                    scale = Math.Pow(10, (int)m);
                    s = s.Substring(0, s.Length - prefix.Length).TrimEnd();
                    break;
                }
            }
        }
        double number;
        // Text left empty after stripping, such as "k" alone, fails here and result stays null.
        if (!double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out number))
            return false;
        result = new EngineeringValue((float)(number * scale), units);
        return true;
    }
}
