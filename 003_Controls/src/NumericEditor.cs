using System;
using System.ComponentModel;

/// <summary>
/// Spinner for a plain number type: the converter parses the typed text, and a step adds Delta
/// times the count.
/// </summary>
public abstract class NumericEditor<T> : SpinnerBase<T> where T : struct, IComparable<T>, IConvertible
{
    private readonly TypeConverter converter;

    protected NumericEditor(TypeConverter converter)
    {
        this.converter = converter;
        Delta = (T)Convert.ChangeType(1, typeof(T));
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
        return (T)Convert.ChangeType(Convert.ToDouble(Value) + steps * Convert.ToDouble(Delta), typeof(T));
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
