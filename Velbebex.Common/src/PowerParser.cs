/*
 * Handles powers written as left^right, where the base may be enclosed in the < > delimiters. The
 * Pow overloads compute the data through IPP calls for a block base and through Math.Pow per
 * element for a scalar base. Range and extents are set symmetric around zero, except that a
 * positive even exponent on a block base uses 0 as the lower bound.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

class PowerParser : RegexParserBase
{
	public PowerParser( Dictionary<string, Variable> variables )
		: base( variables )
	{
		string leftPar = "\\" + PowerDelimiters[0];
		string rightPar = "\\" + PowerDelimiters[1];
		string leftVar = BuildAlternation( LeftVariableGroup, LeftConstantGroup, false );
		string rightVar = BuildAlternation( RightVariableGroup, RightConstantGroup, true );
		string powSymbol = "(?<" + SymbolGroup + ">\\^)";

		// The delimited and plain forms fill the same named groups, so Parse treats a bracketed
		// base like any other operand.
		string leftSide = "(" + leftPar + leftVar + rightPar + "|" + leftVar + ")";

		// A power is taken only where no further power or digit follows its exponent, so chains
		// like a^b^c are right-associative and a^2*b binds the power before the product.
		string sep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
		// The decimal separator comes from the current culture, as float.TryParse in Parse does.
		// It is escaped inside the lookahead's character class.
		Matcher = new Regex( leftSide + powSymbol + rightVar + "(?![\\^\\d\\" + sep + "eE])", RegexOptions.Compiled );
	}

	#region Arithmetics

	/// <summary>
	/// Block raised to a scalar. A constant base folds to one constant and keeps its extents.
	/// Output length follows the base block.
	/// </summary>
	unsafe private DataBlock Pow( DataBlock left, float right )
	{
		if( left.IsConstant ) return new DataBlock( (float)Math.Pow( left.Constant, right ), left.Extents );

		float[] data = null;
		if( left.Length > 0 )
		{
			data = new float[left.Length];
			var status = ipp.sp.Velbebex_ippsPowx_32f_A11( left.Data, right, data, data.Length );
			ipp.IppSelfCheckingStatus.Check( status );
		}
		// Only the upper bound is raised to the power, and the lower bound is its negation, or 0
		// for a positive even exponent. An upper bound of 2 gives [-8,8] with exponent 3 and [0,4]
		// with exponent 2.
		float max = (float)Math.Pow( left.Range.Max, right );
		float min = -max;
		if( right > 0 && right % 2 == 0 ) min = 0;
		var range = new Range<float>( min, max );
		max = (float)Math.Pow( left.Extents.Max, right );
		min = -max;
		if( right > 0 && right % 2 == 0 ) min = 0;
		var extents = new Range<float>( min, max );
		return new DataBlock( data, range, extents, GetUnknownUnit(), left.NumDataSources, left.XAxis, left.IsFrequency );
	}

	/// <summary>
	/// Scalar raised to each element of a block. The bounds are plus and minus left raised to
	/// right's upper bound, so left 2 over a range up to 3 gives [-8,8].
	/// </summary>
	unsafe private DataBlock Pow( float left, DataBlock right )
	{
		if( right.IsConstant ) return new DataBlock( (float)Math.Pow( left, right.Constant ), right.Extents );

		float[] data = null;
		if( right.Length > 0 )
		{
			data = new float[right.Length];
			for( int i = 0; i < data.Length; i++ )
			{
				data[i] = (float)Math.Pow( left, right.Data[i] );
			}
		}
		float max = (float)Math.Pow( left, right.Range.Max );
		float min = -max;
		var range = new Range<float>( min, max );
		max = (float)Math.Pow( left, right.Extents.Max );
		min = -max;
		var extents = new Range<float>( min, max );
		return new DataBlock( data, range, extents, GetUnknownUnit(), right.NumDataSources, right.XAxis, right.IsFrequency );
	}

	/// <summary>
	/// Block raised to block, with constants routed to the scalar forms. Output length follows the
	/// left operand. The bounds take the largest of the four corner powers and mirror it to the
	/// negative side; every power result gets the unknown unit.
	/// </summary>
	unsafe private DataBlock Pow( DataBlock left, DataBlock right )
	{
		if( left.IsConstant ) return Pow( left.Constant, right );
		if( right.IsConstant ) return Pow( left, right.Constant );

		float[] data = null;
		if( left.Length > 0 && right.Length > 0 )
		{
			data = new float[left.Length];
			var status = ipp.sp.Velbebex_ippsPow_32f_A11( left.Data, right.Data, data, data.Length );
			ipp.IppSelfCheckingStatus.Check( status );
		}
		float max1 = (float)Math.Pow( left.Range.Max, right.Range.Max );
		float max2 = (float)Math.Pow( left.Range.Max, right.Range.Min );
		float max3 = (float)Math.Pow( left.Range.Min, right.Range.Max );
		float max4 = (float)Math.Pow( left.Range.Min, right.Range.Min );
		float max12 = Math.Max( max1, max2 );
		float max34 = Math.Max( max3, max4 );
		float max1234 = Math.Max( max12, max34 );
		float min = -max1234;
		var range = new Range<float>( min, max1234 );
		max1 = (float)Math.Pow( left.Extents.Max, right.Extents.Max );
		max2 = (float)Math.Pow( left.Extents.Max, right.Extents.Min );
		max3 = (float)Math.Pow( left.Extents.Min, right.Extents.Max );
		max4 = (float)Math.Pow( left.Extents.Min, right.Extents.Min );
		max12 = Math.Max( max1, max2 );
		max34 = Math.Max( max3, max4 );
		max1234 = Math.Max( max12, max34 );
		min = -max1234;
		var extents = new Range<float>( min, max1234 );
		Range<int> sourceRange = IntersectRanges( left.NumDataSources, right.NumDataSources );
		return new DataBlock( data, range, extents, GetUnknownUnit(), sourceRange, left.XAxis, left.IsFrequency );
	}

	#endregion

	#region Parser Implimentation

	public static char[] PowerDelimiters = { '<', '>' };

	/// <summary>
	/// Two constants fold straight into their power, so no variable is created.
	/// </summary>
	protected override float ParseConstants( string function, float left, float right )
	{
		return (float)Math.Pow( left, right );
	}

	protected override Variable ParseVariables( string function, Variable left, Variable right )
	{
		string formula = WrapAbsName( left ) + "^" + WrapAbsName( right );
		return new BinaryVariable( left, right, Pow, formula );
	}

	protected override Variable ParseVariableLeft( string function, Variable variable, float constant )
	{
		string formula = WrapAbsName( variable ) + "^" + constant;
		return new BinaryVariable( variable, constant, Pow, formula );
	}

	protected override Variable ParseVariableRight( string function, float constant, Variable variable )
	{
		string formula = constant + "^" + WrapAbsName( variable );
		return new BinaryVariable( constant, variable, Pow, formula );
	}

	#endregion
}
