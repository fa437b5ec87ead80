/*
 * Handles the variable@value form by building a variable whose data is the left variable shifted
 * along its x axis by the right amount. The shift is rounded to whole samples, and vacated
 * positions are filled with NaN.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

class DelayParser : RegexParserBase
{
	public DelayParser( Dictionary<string, Variable> variables )
		: base( variables )
	{
		string leftSide = BuildNamedVariable( LeftVariableGroup );
		string rightSide = BuildAlternation( RightVariableGroup, RightConstantGroup, true );

		Matcher = new Regex( leftSide + "@" + rightSide, RegexOptions.Compiled );
	}

	#region Parser Implimentation

	protected override float ParseConstants( string function, float left, float right )
	{
		throw new NotImplementedException();
	}

	protected override Variable ParseVariables( string function, Variable left, Variable right )
	{
		// Only a non-constant variable shifted by a constant amount is supported. Other pairings
		// throw NotImplementedException.
		if( left.IsConstant || !right.IsConstant ) throw new NotImplementedException();
		string formula = string.Format( "Delay({0}, {1})", WrapAbsName( left ), WrapAbsName( right ) );
		return new BinaryVariable( left, right, Delay, formula );
	}

	protected override Variable ParseVariableLeft( string function, Variable variable, float constant )
	{
		if( variable.IsConstant ) throw new NotImplementedException();
		string formula = string.Format( "Delay({0}, {1})", WrapAbsName( variable ), constant );
		return new BinaryVariable( variable, constant, Delay, formula );
	}

	protected override Variable ParseVariableRight( string function, float constant, Variable variable )
	{
		throw new NotImplementedException();
	}

	#endregion

	#region Variable Functions

	DataBlock Delay( DataBlock left, DataBlock right )
	{
		return Delay( left, right.Constant );
	}

	/// <summary>
	/// The block's x axis must be an EquidistantNumberArray, or the cast below throws. An empty
	/// block, a zero interval or a shift that rounds to zero steps returns the input block itself.
	/// </summary>
	DataBlock Delay( DataBlock left, float right )
	{
		//no data to delay
		if( left.Length == 0 ) return left;
		left.XAxis.Range.ToBounds();
		float delta = ( (EquidistantNumberArray)left.XAxis ).GetInterval();
		//division by 0
		if( delta == 0 ) return left;
		// The delay is converted to whole samples, rounded away from zero. A delay of 0.25 on a
		// 0.1 interval gives 2.5, which becomes 3 steps.
		int steps = (int)Math.Round( right / delta, MidpointRounding.AwayFromZero );
		//no change
		if( steps == 0 ) return left;

		float[] data = new float[left.Length];

		int i;
		for( i = 0; i < data.Length; i++ )
		{
			data[i] = float.NaN;
		}

		// Positive steps pull later samples forward: 5 samples shifted by 2 give [l2, l3, l4, NaN,
		// NaN]. Negative steps push samples back. A shift of at least the full length leaves every
		// sample NaN.
		if( Math.Abs( steps ) < left.Length )
		{

			if( steps > 0 )
			{
				Array.Copy( left.Data, steps, data, 0, left.Length - steps );
			}
			else
			{
				Array.Copy( left.Data, 0, data, -steps, left.Length + steps );
			}
		}
		// The source range is narrowed by the shift and clamped inside the original. [0,10] with 3
		// steps gives [0,7], and with -3 steps gives [3,10].
		Range<int> sourceRange = new Range<int>( Math.Min( left.NumDataSources.Max, Math.Max( left.NumDataSources.Min - steps, left.NumDataSources.Min ) ), Math.Max( left.NumDataSources.Min, Math.Min( left.NumDataSources.Max - steps, left.NumDataSources.Max ) ) );
		// Range and extents are carried over unchanged.
		return new DataBlock( data, left.Range, left.Extents, left.Unit, sourceRange, left.XAxis, left.IsFrequency );
	}

	#endregion
}
