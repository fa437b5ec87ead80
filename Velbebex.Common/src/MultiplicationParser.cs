/*
 * Handles operands joined by * or /. The constructor builds the pattern that the RegexParserBase
 * Parse loop searches for. The Multiply and Divide overloads compute element data with IPP vector
 * calls and bound the result with interval arithmetic. Constant operands are routed to the scalar
 * forms, so only block-by-block cases read both arrays.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public partial class MultiplicationParser : RegexParserBase
{
	public MultiplicationParser( Dictionary<string, Variable> variables )
		: base( variables )
	{
		string leftSide = BuildAlternation( LeftVariableGroup, LeftConstantGroup, false );
		string rightSide = BuildAlternation( RightVariableGroup, RightConstantGroup, true );
		// Both operators share one pattern, so neither takes priority over the other, and Parse
		// reduces whichever match the regex finds first.
		string symbols = "(?<" + SymbolGroup + ">[*\\/])";

		Matcher = new Regex( leftSide + symbols + rightSide, RegexOptions.Compiled );
	}

	#region Arithmetics

	/// <summary>
	/// Division used only for bounds. A zero divisor gives positive infinity for a positive
	/// dividend and negative infinity otherwise, including 0/0, so Divide can spot and replace an
	/// unbounded end.
	/// </summary>
	float MathFloat( float left, float right )
	{
		if( right != 0 ) return left / right;
		if( left > 0 ) return float.PositiveInfinity;
		return float.NegativeInfinity;
	}

	private enum MultiplicativeSymbol
	{
		Divide = '/',
		Multiply = '*'
	}

	/// <summary>
	/// Maps the captured operator to its enum value. Any other text throws ArgumentException.
	/// </summary>
	private MultiplicativeSymbol GetType( string str )
	{
		switch( str )
		{
			case "/":
			return MultiplicativeSymbol.Divide;
			case "*":
			return MultiplicativeSymbol.Multiply;
		}
		throw new ArgumentException( "Unknown symbol, " + str );
	}

	/// <summary>
	/// Block divided by block. A constant dividend goes to the reversed scalar form, and a constant
	/// divisor becomes multiplication by its reciprocal; a zero constant gives an infinite factor.
	/// The element result is as long as the shorter operand.
	/// </summary>
	unsafe private DataBlock Divide( DataBlock left, DataBlock right )
	{
		if( left.IsConstant ) return Divide( left.Constant, right );
		if( right.IsConstant ) return Multiply( left, 1 / right.Constant );

		float[] data = null;
		if( left.Length > 0 && right.Length > 0 )
		{
			data = new float[Math.Min( left.Length, right.Length )];
			fixed( float* l = left.Data )
				fixed( float* r = right.Data )
					fixed( float* d = data )
					{
						var status = ipp.sp.Velbebex_ippsDiv_32f( r, l, d, data.Length );
						ipp.IppSelfCheckingStatus.Check( status );
					}
		}
		// Interval division over all four bound pairs: [2,4] / [0.5,2] gives [1,8]. An end left
		// unbounded by a divisor bound of 0 takes the left operand's own bound instead.
		float max1 = MathFloat( left.Range.Max, right.Range.Max );
		float max2 = MathFloat( left.Range.Max, right.Range.Min );
		float max3 = MathFloat( left.Range.Min, right.Range.Max );
		float max4 = MathFloat( left.Range.Min, right.Range.Min );
		float max12 = Math.Max( max1, max2 );
		float min12 = Math.Min( max1, max2 );
		float max34 = Math.Max( max3, max4 );
		float min34 = Math.Min( max3, max4 );
		float max = Math.Max( max12, max34 );
		float upperBound = float.IsInfinity( max ) ? left.Range.Max : max;
		float min = Math.Min( min12, min34 );
		float lowerBound = float.IsInfinity( min ) ? left.Range.Min : min;
		var range = new Range<float>( lowerBound, upperBound );
		max1 = MathFloat( left.Extents.Max, right.Extents.Max );
		max2 = MathFloat( left.Extents.Max, right.Extents.Min );
		max3 = MathFloat( left.Extents.Min, right.Extents.Max );
		max4 = MathFloat( left.Extents.Min, right.Extents.Min );
		max12 = Math.Max( max1, max2 );
		min12 = Math.Min( max1, max2 );
		max34 = Math.Max( max3, max4 );
		min34 = Math.Min( max3, max4 );
		max = Math.Max( max12, max34 );
		upperBound = float.IsInfinity( max ) ? left.Extents.Max : max;
		min = Math.Min( min12, min34 );
		lowerBound = float.IsInfinity( min ) ? left.Extents.Min : min;
		var extents = new Range<float>( lowerBound, upperBound );
		Range<int> sourceRange = IntersectRanges( left.NumDataSources, right.NumDataSources );
		// A quotient of two blocks always gets the unknown unit, whatever the operands' units are.
		return new DataBlock( data, range, extents, GetUnknownUnit(), sourceRange, left.XAxis, left.IsFrequency );
	}

	/// <summary>
	/// Block times block. A constant on either side becomes scalar scaling of the other block.
	/// Otherwise the output is as long as the shorter operand and its unit is unknown.
	/// </summary>
	unsafe private DataBlock Multiply( DataBlock left, DataBlock right )
	{
		if( left.IsConstant ) return Multiply( right, left.Constant );
		if( right.IsConstant ) return Multiply( left, right.Constant );

		float[] data = null;
		if( left.Length > 0 && right.Length > 0 )
		{
			data = new float[Math.Min( left.Length, right.Length )];
			fixed( float* l = left.Data )
				fixed( float* r = right.Data )
					fixed( float* d = data )
					{
						var status = ipp.sp.Velbebex_ippsMul_32f( l, r, d, data.Length );
						ipp.IppSelfCheckingStatus.Check( status );
					}
		}
		// All four bound products are needed because signs change which pair is extreme. For
		// [-2,3] * [4,5] the products are 15, 12, -10 and -8, giving [-10,15].
		float max1 = left.Range.Max * right.Range.Max;
		float max2 = left.Range.Max * right.Range.Min;
		float max3 = left.Range.Min * right.Range.Max;
		float max4 = left.Range.Min * right.Range.Min;
		float max12 = Math.Max( max1, max2 );
		float min12 = Math.Min( max1, max2 );
		float max34 = Math.Max( max3, max4 );
		float min34 = Math.Min( max3, max4 );
		float max = Math.Max( max12, max34 );
		float min = Math.Min( min12, min34 );
		var range = new Range<float>( min, max );
		max1 = left.Extents.Max * right.Extents.Max;
		max2 = left.Extents.Max * right.Extents.Min;
		max3 = left.Extents.Min * right.Extents.Max;
		max4 = left.Extents.Min * right.Extents.Min;
		max12 = Math.Max( max1, max2 );
		min12 = Math.Min( max1, max2 );
		max34 = Math.Max( max3, max4 );
		min34 = Math.Min( max3, max4 );
		max = Math.Max( max12, max34 );
		min = Math.Min( min12, min34 );
		var extents = new Range<float>( min, max );
		Range<int> sourceRange = IntersectRanges( left.NumDataSources, right.NumDataSources );
		return new DataBlock( data, range, extents, GetUnknownUnit(), sourceRange, left.XAxis, left.IsFrequency );
	}

	/// <summary>
	/// Block times scalar. A constant block folds to a single constant that keeps its extents.
	/// Unlike the block-by-block product, scaling keeps the block's unit.
	/// </summary>
	unsafe private DataBlock Multiply( DataBlock left, float right )
	{
		//scale dividing/multiplying
		if( left.IsConstant ) return new DataBlock( left.Constant * right, left.Extents );

		float[] data = null;
		if( left.Length > 0 )
		{
			data = new float[left.Length];
			fixed( float* l = left.Data )
				fixed( float* d = data )
				{
					var status = ipp.sp.Velbebex_ippsMulC_32f( l, right, d, data.Length );
					ipp.IppSelfCheckingStatus.Check( status );
				}
		}
		// A negative factor swaps the bounds, and the Min/Max pair restores their order: [1,3] *
		// -2 gives [-6,-2].
		float min = Math.Min( left.Range.Min * right, left.Range.Max * right );
		float max = Math.Max( left.Range.Min * right, left.Range.Max * right );
		var range = new Range<float>( min, max );
		min = Math.Min( left.Extents.Min * right, left.Extents.Max * right );
		max = Math.Max( left.Extents.Min * right, left.Extents.Max * right );
		var extents = new Range<float>( min, max );
		return new DataBlock( data, range, extents, left.Unit, left.NumDataSources, left.XAxis, left.IsFrequency );
	}

	/// <summary>
	/// Scalar divided by block: each element becomes left divided by that element. Range and
	/// extents are copied from right as they are, without being recomputed, and the unit becomes
	/// unknown.
	/// </summary>
	unsafe private DataBlock Divide( float left, DataBlock right )
	{
		//scale dividing/multiplying
		if( right.IsConstant ) return new DataBlock( left / right.Constant, right.Extents );

		float[] data = null;
		if( right.Length > 0 )
		{
			data = new float[right.Length];
			fixed( float* r = right.Data )
				fixed( float* d = data )
				{
					var status = ipp.sp.Velbebex_ippsDivCRev_32f( r, left, d, data.Length );
					ipp.IppSelfCheckingStatus.Check( status );
				}
		}

		return new DataBlock( data, right.Range, right.Extents, GetUnknownUnit(), right.NumDataSources, right.XAxis, right.IsFrequency );
	}

	#endregion
}
