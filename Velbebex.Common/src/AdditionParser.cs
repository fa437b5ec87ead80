/*
 * Combines two operands joined by + or - into a new DataBlock. The constructor builds the pattern
 * of left operand, captured sign and right operand, which the Parse loop in RegexParserBase
 * searches for. The Add and Subtract overloads then compute the sample data through IPP vector
 * calls. They also derive the result's value range, extents, unit and data-source range from the
 * operands.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public partial class AdditionParser : RegexParserBase
{
	public AdditionParser( Dictionary<string, Variable> variables )
		: base( variables )
	{
		string leftSide = BuildAlternation( LeftVariableGroup, LeftConstantGroup, false );
		string rightSide = BuildAlternation( RightVariableGroup, RightConstantGroup, true );
		// The sign is captured under SymbolGroup so Parse can hand it on. The minus is written
		// last in the class, so it is read as a literal and not as a range.
		string symbols = "(?<" + SymbolGroup + ">[\\+-])";

		Matcher = new Regex( leftSide + symbols + rightSide, RegexOptions.Compiled );
	}

	private enum AdditiveSymbol
	{
		Add = '+',
		Subtract = '-'
	}

	/// <summary>
	/// Maps the captured sign text to its enum value. Any other text, including an empty capture,
	/// throws ArgumentException.
	/// </summary>
	private AdditiveSymbol GetType( string str )
	{
		switch( str )
		{
			case "+":
			return AdditiveSymbol.Add;
			case "-":
			return AdditiveSymbol.Subtract;
		}
		throw new ArgumentException( "Unknown symbol, " + str );
	}

	/// <summary>
	/// Block plus block. A constant on either side is sent to the scalar overload, so the other
	/// block is offset by it. Otherwise the sum is taken element by element, and its length follows
	/// the left block, so the right block is read for that many samples. If either block is empty,
	/// data stays null but the bounds and metadata are still built.
	/// </summary>
	unsafe private DataBlock Add( DataBlock left, DataBlock right )
	{
		float[] data = null;

		//scale adding
		if( left.IsConstant ) return Add( right, left.Constant );
		if( right.IsConstant ) return Add( left, right.Constant );

		if( left.Length > 0 && right.Length > 0 )
		{
			data = new float[left.Length];
			fixed( float* l = left.Data )
				fixed( float* r = right.Data )
					fixed( float* d = data )
					{
						var status = ipp.sp.Velbebex_ippsAdd_32f( l, r, d, data.Length );
						ipp.IppSelfCheckingStatus.Check( status );
					}
		}
		// Interval sum: the bounds add end to end, so [1,5] + [2,3] gives [3,8]. Extents are
		// combined the same way.
		var range = new Range<float>( left.Range.Min + right.Range.Min, left.Range.Max + right.Range.Max );
		var extents = new Range<float>( left.Extents.Min + right.Extents.Min, left.Extents.Max + right.Extents.Max );
		EngineeringUnit newUnit = left.Unit;
		// The unit carries over only when both units match. Otherwise the result falls back to the
		// unknown unit.
		if( left.Unit != right.Unit ) newUnit = GetUnknownUnit();
		Range<int> sourceRange = IntersectRanges( left.NumDataSources, right.NumDataSources );
		// The x axis and the frequency flag are taken from the left operand only.
		return new DataBlock( data, range, extents, newUnit, sourceRange, left.XAxis, left.IsFrequency );
	}

	/// <summary>
	/// Block minus block. Constants go to the scalar overloads that keep operand order, so c - x
	/// and x - c stay distinct.
	/// </summary>
	unsafe private DataBlock Subtract( DataBlock left, DataBlock right )
	{
		//scale subtracting
		if( left.IsConstant ) return Subtract( left.Constant, right );
		if( right.IsConstant ) return Subtract( left, right.Constant );

		float[] data = null;
		if( left.Length > 0 && right.Length > 0 )
		{
			data = new float[left.Length];
			fixed( float* l = left.Data )
				fixed( float* r = right.Data )
					fixed( float* d = data )
					{
						var status = ipp.sp.Velbebex_ippsSub_32f( r, l, d, data.Length );
						ipp.IppSelfCheckingStatus.Check( status );
					}
		}
		// Interval difference: the lowest value is left min minus right max, and the highest is
		// left max minus right min. For [1,5] - [2,3] this gives min(-1,-2) = -2 and max(3,2) = 3,
		// so [-2,3].
		float min = Math.Min( left.Range.Min - right.Range.Min, left.Range.Min - right.Range.Max );
		float max = Math.Max( left.Range.Max - right.Range.Min, left.Range.Max - right.Range.Max );
		var range = new Range<float>( min, max );
		min = Math.Min( left.Extents.Min - right.Extents.Min, left.Extents.Min - right.Extents.Max );
		max = Math.Max( left.Extents.Max - right.Extents.Min, left.Extents.Max - right.Extents.Max );
		var extents = new Range<float>( min, max );
		EngineeringUnit newUnit = left.Unit;
		if( left.Unit != right.Unit ) newUnit = GetUnknownUnit();
		Range<int> sourceRange = IntersectRanges( left.NumDataSources, right.NumDataSources );
		return new DataBlock( data, range, extents, newUnit, sourceRange, left.XAxis, left.IsFrequency );
	}

	/// <summary>
	/// Block plus scalar. A constant block folds to a new constant but keeps its extents unshifted.
	/// Otherwise every sample, the range and the extents are offset by right, and the unit, source
	/// range and axis are kept.
	/// </summary>
	unsafe private DataBlock Add( DataBlock left, float right )
	{
		//scale adding
		if( left.IsConstant ) return new DataBlock( left.Constant + right, left.Extents );

		float[] data = null;
		if( left.Length > 0 )
		{
			data = new float[left.Length];
			fixed( float* l = left.Data )
				fixed( float* d = data )
				{
					var status = ipp.sp.Velbebex_ippsAddC_32f( l, right, d, data.Length );
					ipp.IppSelfCheckingStatus.Check( status );
				}
		}
		var range = new Range<float>( left.Range.Min + right, left.Range.Max + right );
		var extents = new Range<float>( left.Extents.Min + right, left.Extents.Max + right );
		return new DataBlock( data, range, extents, left.Unit, left.NumDataSources, left.XAxis, left.IsFrequency );
	}

	unsafe private DataBlock Subtract( DataBlock left, float right )
	{
		//scale subtracting
		if( left.IsConstant ) return new DataBlock( left.Constant - right, left.Extents );

		float[] data = null;
		if( left.Length > 0 )
		{
			data = new float[left.Length];
			fixed( float* l = left.Data )
				fixed( float* d = data )
				{
					var status = ipp.sp.Velbebex_ippsSubC_32f( l, right, d, data.Length );
					ipp.IppSelfCheckingStatus.Check( status );
				}
		}
		// Subtracting a scalar keeps the bound order, for example [2,6] - 1 gives [1,5]. The
		// Min/Max pairs only fix which end is which.
		float min = Math.Min( left.Range.Min - right, left.Range.Max - right );
		float max = Math.Max( left.Range.Max - right, left.Range.Min - right );
		var range = new Range<float>( min, max );
		min = Math.Min( left.Extents.Min - right, left.Extents.Max - right );
		max = Math.Max( left.Extents.Max - right, left.Extents.Min - right );
		var extents = new Range<float>( min, max );
		return new DataBlock( data, range, extents, left.Unit, left.NumDataSources, left.XAxis, left.IsFrequency );
	}

	/// <summary>
	/// Scalar minus block. Subtracting the block flips its bounds: with left 10 and a right range
	/// of [2,3], the result range is [7,8].
	/// </summary>
	unsafe private DataBlock Subtract( float left, DataBlock right )
	{
		//scale subtracting
		if( right.IsConstant ) return new DataBlock( left - right.Constant, right.Extents );

		float[] data = null;
		if( right.Length > 0 )
		{
			data = new float[right.Length];
			fixed( float* r = right.Data )
				fixed( float* d = data )
				{
					// Reversed scalar subtraction: each result element is left minus the matching
					// element of right.
					var status = ipp.sp.Velbebex_ippsSubCRev_32f( r, left, d, data.Length );
					ipp.IppSelfCheckingStatus.Check( status );
				}
		}
		float min = Math.Min( left - right.Range.Min, left - right.Range.Max );
		float max = Math.Max( left - right.Range.Max, left - right.Range.Min );
		var range = new Range<float>( min, max );
		min = Math.Min( left - right.Extents.Min, left - right.Extents.Max );
		max = Math.Max( left - right.Extents.Max, left - right.Extents.Min );
		var extents = new Range<float>( min, max );
		// The unit, source range and axis come from the block operand, since the scalar has none.
		return new DataBlock( data, range, extents, right.Unit, right.NumDataSources, right.XAxis, right.IsFrequency );
	}
}
