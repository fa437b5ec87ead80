using System;
using System.ComponentModel;

/// <summary>
/// Spinner for a plain number type: the converter parses the typed text, and a step adds Delta
/// times the count.
/// </summary>
public abstract class NumericEditor<T> : SpinnerBase<T> where T : struct, IComparable<T>, IConvertible
{
    private readonly TypeConverter converter;

    /// <summary>
    /// Starts on the range 0 to 100, as DoubleSpinner does.
    /// </summary>
    protected NumericEditor(TypeConverter converter)
        : base(new ValueRange<T>(Number(0), Number(100)))
    {
        this.converter = converter;
        Delta = Number(1);
    }

    private static T Number(double value)
    {
        return (T)Convert.ChangeType(value, typeof(T));
    }

    protected override void DoIncrement(uint increment)
    {
        Value = Add(increment);
    }

    protected override void DoDecrement(uint decrement)
    {
        Value = Add(-(double)decrement);
    }

    private T Add(double steps)
    {
        return Number(Convert.ToDouble(Value) + steps * Convert.ToDouble(Delta));
    }

    protected override bool TryParse(string s, out T value)
    {
        value = default(T);
        if (string.IsNullOrEmpty(s) || !converter.IsValid(s))
            return false;
        value = (T)converter.ConvertFromString(s);
        return true;
    }
}
