using System;
using System.Globalization;

/// <summary>
/// A culture offered on the language page, listed by its native name.
/// </summary>
internal class CultureItem : IComparable<CultureItem>
{
    public CultureItem(CultureInfo culture)
    {
        Culture = culture;
    }

    public CultureInfo Culture { get; }

    public int CompareTo(CultureItem other)
    {
        return string.Compare(ToString(), other.ToString(), StringComparison.CurrentCulture);
    }

    public override string ToString()
    {
        return Culture.NativeName;
    }
}
