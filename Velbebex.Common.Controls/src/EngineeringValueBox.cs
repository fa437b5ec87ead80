/*
 * Spinner for values that carry units and magnitude prefixes. It filters keystrokes in its text
 * box, steps only the number while keeping the units, and shows the number with up to Precision
 * decimals plus the unit name. The accepted characters start as 'u' and the first letter of each
 * magnitude short name. TryParse then adds the letters of the current unit name and drops those of
 * the previous one, so the filter follows the units in use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Velbebex.Common;

[Designer(typeof(EngineeringValueBoxDesigner))]
public class EngineeringValueBox : SpinnerBase<EngineeringValue>
{
    private List<char> _parsableCharacters;
    private string _lastUnits;

    public EngineeringValueBox()
        : this(null)
    {
        Delta = new EngineeringValue(1, UnitSymbols.Default);
    }

    protected bool ShouldSerializeDelta()
    {
        return Delta != null && Delta.Value != 1.0f;
    }

    public EngineeringValueBox(ValueRange<EngineeringValue> range)
        : base(range)
    {
        // Ensure that we allow only valid keys for this numeric up down box
        GetTextBox().KeyPress += new KeyPressEventHandler(_KeyPress);

        // This goes through the Precision setter, so precision starts at 1.
        SetDecimalPlaces(1);
        _parsableCharacters = new List<char> { 'u' };
        foreach (EngineeringMagnitude em in Enum.GetValues(typeof(EngineeringMagnitude)))
        {
            string s = UnitSymbols.ShortMagnitudeName(em);
            if (!string.IsNullOrEmpty(s)) { _parsableCharacters.Add(s[0]);}
        }
    }




    protected override string ValueString
    {
        get
        {
            // Gives the bare number with no units or decimals, so 4.7 becomes "5".
            if (Value == null)
                return string.Empty;
            else
                return Value.Value.ToString("f0");
        }
    }

    

    private class EngineeringValueBoxDesigner : SpinnerBase<EngineeringValue>.SpinnerDesigner
    {
        public EngineeringValueBoxDesigner()
        {
        }
    }

    /// <summary>
    /// Both Value and Delta must be non-null here, and the units come from the current Value.
    /// </summary>
    protected override void DoIncrement(uint increment)
    {
        Value = new EngineeringValue(Value.Value + Delta.Value * increment, Value.Units);
    }

    protected override void DoDecrement(uint decrement)
    {
        Value = new EngineeringValue(Value.Value - Delta.Value * decrement, Value.Units);
    }

    private void SetDecimalPlaces(int places)
    {
        Precision = (uint)places;
    }

    private uint _precision;
    public uint Precision
    {
        get { return _precision; }
        set { if (value > 0 && value <= 6) _precision = value; }
    }

    protected override string Format()
    {
        string formatting = "f0";
        // With precision 1 the pattern is "0.#", so 4.70 shows as "4.7" and 5.0 as "5".
        if (_precision > 0)
            formatting = "0." + new string('#', (int)_precision);
        // Without units the value's own ToString is used, and Precision does not apply.
        if (!Value.Units.IsNone)
            return  Value.Value.ToString(formatting) + " " + Value.Units.Name;
        else
            return Value.ToString();
    }


    protected override bool Compare(EngineeringValue value)
    {
        // True when the base comparison is true, or when the two values' string forms differ.
        return base.Compare(value) || Value.ToString().CompareTo(value.ToString()) != 0;
    }
   

    protected override bool TryParse(string s, out EngineeringValue value)
    {

        value = null;

        if (Value != null)
        {
            string units = Value.Units.Name;
            // Unit letters are swapped only when the unit name differs from the last one seen.
            if (string.IsNullOrEmpty(_lastUnits) || units != _lastUnits)
            {
                if (!string.IsNullOrEmpty(_lastUnits))
                    foreach (char c in _lastUnits)
                        _parsableCharacters.Remove(c);
                foreach (char c in units)
                    _parsableCharacters.Add(c);
                _lastUnits = units;
            }
        }
        // Parsing needs a current Value, whose units are passed as context; without one it fails
        // and leaves value null.
        return Value != null && EngineeringValue.TryParse(s, out value, Value.Units);
    }


    private void _KeyPress(object sender, KeyPressEventArgs e)
    {
        // A key is accepted by returning early. Falling through marks it handled, which keeps the
        // character out of the text box. Unit-name letters match without regard to case.
        e.Handled = false;
        if (!string.IsNullOrEmpty(GetPrefix()) && (GetPrefix().IndexOf(e.KeyChar) >= 0))
            return;
        if (!string.IsNullOrEmpty(GetSuffix()) && (GetSuffix().IndexOf(e.KeyChar) >= 0))
            return;
        if (_parsableCharacters != null && _parsableCharacters.Contains(e.KeyChar))
            return;

        // Check for keys used in displaying units
        if (Value != null && Value.Units.Name != null)
            if (Value.Units.Name.IndexOf(e.KeyChar.ToString(), StringComparison.OrdinalIgnoreCase) >= 0)
                return;

        // Disallow extra characters
        e.Handled = true;
    }
}
