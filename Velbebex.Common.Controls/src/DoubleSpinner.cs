/*
 * Spinner for double values, 0 to 100 with a step of 1 by default. It steps by Delta times the
 * requested count, parses typed text with double.TryParse and shows Precision decimal places.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

[Designer(typeof(DoubleSpinnerDesigner))]
public class DoubleSpinner : SpinnerBase<double>
{
    public DoubleSpinner(ValueRange<double> range)
        : base(range)
    {
    }

    public DoubleSpinner()
        : this(new ValueRange<double>(0.0, 100.0))
    {
        Delta = 1;
    }

    protected bool ShouldSerializeDelta()
    {
        return Delta != 1.0;
    }

    protected override void DoIncrement(uint increment)
    {
        Value += Delta * increment;
    }

    protected override void DoDecrement(uint decrement)
    {
        Value -= Delta * decrement;
    }

    protected override bool TryParse(string s, out double value)
    {
        return double.TryParse(s, out value);
    }

    private class DoubleSpinnerDesigner : SpinnerBase<double>.SpinnerDesigner
    {
        public DoubleSpinnerDesigner()
        {
        }
    }

    private uint _precision = 2;
    public uint Precision
    {
        get { return _precision; }
        // Values outside 1 to 6 are ignored, and the previous precision stays.
        set { if (value > 0 && value <= 6) _precision = value; }
    }

    protected override string Format()
    {
        // With precision 2, 3.14159 shows as "3.14".
        return Value.ToString("f" + _precision);
    }
}
