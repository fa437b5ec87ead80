/*
 * Holds a user-defined maths formula with its display colour, optional name, optional fixed value
 * range and optional unit, and writes and reads these as a mathsformula data node. A text
 * fingerprint of all the fields is built at construction and rebuilt whenever Name is set. That
 * fingerprint is returned as Description and takes part in equality and hashing alongside the
 * fields.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Text;

/// <summary>
/// Immutable except for the name; the fingerprint is built at construction, rebuilt when the name changes, and is also the
/// text returned by Description.
/// </summary>
[DebuggerDisplay("MathsFormula {" + nameof( Name ) + "}")]
public class MathsFormula
{
	private readonly string _formula;
	private readonly Color _colour;
	private string _name;

	private readonly Range<float> _range;
	private readonly EngineeringUnit _unit;
	private string _fingerprint;

	public MathsFormula( string formula, Color colour, string name, Range<float> range, EngineeringUnit unit)
	{
		_formula = formula;
		_colour = colour;
		_name = name;
		_range = range;
		_unit = unit;
		_fingerprint = GetFingerprint();
	}

	/// <summary>
	/// A null name adds no line, so an unnamed formula's fingerprint differs from one explicitly
	/// named after its own formula text, although Name returns the same value for both. All colours
	/// without a name print as custom.
	/// </summary>
	private string GetFingerprint()
	{
		StringBuilder sb = new StringBuilder();
		if( _name != null ) sb.AppendLine( _name );
		sb.AppendLine( "Formula, " + _formula );
		sb.AppendLine( "Color, " + (_colour.IsNamedColor ? _colour.Name : "custom") );
		if( _range == null ) sb.AppendLine( "Automatic range scaling." );
		else if( _unit != null )
		{
			ValueRange unitRange = new ValueRange( _range, _unit );
			sb.AppendLine( "Custom range scale: " + unitRange );
		}
		else sb.AppendLine( string.Format( "Custom range scale: {0} to {1}", _range.Min, _range.Max ) );
		sb.AppendLine( _unit != null ? "Units: " + _unit.FullName + " (" + _unit.ShortName + ")" : "Automatic unit selection." );
		return sb.ToString();
	}

	#region XML

	/// <summary>
	/// Child node and attribute keys shared by SaveTo and Load. Changing one makes data stored
	/// under the old key load with defaults.
	/// </summary>
	private static string _mathsFormulaNode = "mathsformula";
	private static string _formulaAttrib = "formula";
	private static string _colourAttrib = "formulacolour";
	private static string _nameAttrib = "formulaname";
	private static string _minAttrib = "rangemin";
	private static string _maxAttrib = "rangemax";

	/// <summary>
	/// Adds a new mathsformula child under element and returns false only when element is null.
	/// Name, range and unit are written only when set, and Load turns their absence back into null.
	/// </summary>
	public bool SaveTo( IDataNode element )
	{
		if( element == null )
			return false;
		IDataNode me = element.CreateItem( _mathsFormulaNode );
		me.SetValue( _formulaAttrib, _formula );
		// A named colour is stored by its name and any other colour as its ARGB integer. Load
		// reads the integer first to tell the two apart.
		if( _colour.IsNamedColor ) me.SetValue( _colourAttrib, _colour.Name );
		else me.SetValue( _colourAttrib, _colour.ToArgb() );
		if( _name != null ) me.SetValue( _nameAttrib, _name );
		if( _range != null )
		{
			me.SetValue( _minAttrib, _range.Min );
			me.SetValue( _maxAttrib, _range.Max );
		}
		if( _unit != null ) _unit.SaveTo( me );
		return true;
	}

	public static MathsFormula Load( IDataNode element )
	{
		if( element == null )
			return null;
		IDataNode me = element.GetItem( _mathsFormulaNode );
		if( me != null )
		{
			string formula = me.GetString( _formulaAttrib, string.Empty );
			int argb = me.GetInt( _colourAttrib, 0 );
			// A non-zero integer is taken as ARGB. Otherwise the same attribute is read as a
			// KnownColor, with Black as the default.
			Color colour = argb != 0 ? Color.FromArgb( argb ) : Color.FromKnownColor( me.GetEnum( _colourAttrib, KnownColor.Black ) );
			string name = me.GetString( _nameAttrib, null );
			float minRange = me.GetFloat( _minAttrib, float.NaN );
			float maxRange = me.GetFloat( _maxAttrib, float.NaN );
			Range<float> range = null;
			// A range is restored only when both bounds were found. A single missing bound leaves
			// automatic scaling.
			if( !float.IsNaN( minRange ) && !float.IsNaN( maxRange ) )
				range = new Range<float>( minRange, maxRange );
			EngineeringUnit unit = EngineeringUnit.Load( me );
			// A loaded unit with no short name counts as no unit, which means automatic unit
			// selection.
			if( string.IsNullOrEmpty( unit.ShortName ) ) unit = null;
			return new MathsFormula( formula, colour, name, range, unit );
		}
		return null;
	}

	#endregion

	#region Properties

	public string Formula
	{
		[DebuggerStepThrough]
		get { return _formula; }
	}

	public Color Colour
	{
		[DebuggerStepThrough]
		get { return _colour; }
	}

	public string Name
	{
		get { return _name ?? _formula; }
		// Setting the name must refresh the fingerprint, because Description and equality both
		// read it.
		set { _name = value; _fingerprint = GetFingerprint(); }
	}

	public Range<float> Range
	{
		[DebuggerStepThrough]
		get { return _range; }
	}

	public EngineeringUnit Unit
	{
		[DebuggerStepThrough]
		get { return _unit; }
	}

	public string Description
	{
		[DebuggerStepThrough]
		get { return _fingerprint; }
	}

	#endregion

	#region Equality members

	public static bool operator ==( MathsFormula left, MathsFormula right )
	{
		return Equals( left, right );
	}

	public static bool operator !=( MathsFormula left, MathsFormula right )
	{
		return !Equals( left, right );
	}

	public bool IsEqualTo( MathsFormula other )
	{
		if( ReferenceEquals( null, other ) ) return false;
		if( ReferenceEquals( this, other ) ) return true;
		// The fingerprint is compared too, but it is derived from the other fields at
		// construction and whenever the name changes.
		return Equals( other._formula, _formula ) && other._colour.Equals( _colour ) && Equals( other._name, _name ) && Equals( other._range, _range ) && Equals( other._unit, _unit ) && Equals( other._fingerprint, _fingerprint );
	}

	public override bool Equals( object obj )
	{
		if( ReferenceEquals( null, obj ) ) return false;
		if( ReferenceEquals( this, obj ) ) return true;
		// An exact type match is required, so an instance of a derived class never equals a
		// MathsFormula.
		if( obj.GetType() != typeof( MathsFormula ) ) return false;
		return IsEqualTo( (MathsFormula)obj );
	}

	public override int GetHashCode()
	{
		// Mixes the same fields that IsEqualTo compares, so equal formulas get equal hashes. Each
		// step multiplies the running value by 397 and XORs in the next field's hash, using 0 for
		// null.
		int result = _formula != null ? _formula.GetHashCode() : 0;
		result = (result * 397) ^ _colour.GetHashCode();
		result = (result * 397) ^ (_name != null ? _name.GetHashCode() : 0);
		result = (result * 397) ^ (_range != null ? _range.GetHashCode() : 0);
		result = (result * 397) ^ (_unit != null ? _unit.GetHashCode() : 0);
		result = (result * 397) ^ (_fingerprint != null ? _fingerprint.GetHashCode() : 0);
		return result;
	}

	#endregion
}
