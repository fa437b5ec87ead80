/*
 * Turns a unary minus in front of a variable into a new variable holding the negated data, and
 * negates plain constants directly.
 */
using System;
using Velbebex.Common;
using System.Collections.Generic;
using System.Text.RegularExpressions;

class NegationParser : FunctionFormulaParser
{
	public NegationParser( Dictionary<string, Variable> variables )
		: base( variables )
	{
		string variable = BuildNamedVariable( VariableGroup );
		string negCons = "(?<" + SymbolGroup + ">-\\+?)";

		// The lookbehind rejects a minus that follows an operand, so a binary minus such as a-b is
		// left to subtraction. An optional + right after the minus is swallowed into the sign.
		pattern = new Regex( "(?<!" + FormulaParserBase.operandPattern + ")" + negCons + variable, RegexOptions.Compiled );
	}

	#region Unary Minus

	static DataBlock Neg( DataBlock data )
	{
		if( data.IsConstant ) return new DataBlock( -data.Constant, data.Extents );
		float[] temp = null;
		if( data.Length > 0 )
		{
			temp = new float[data.Length];
			for( int i = 0; i < data.Length; i++ )
			{
				temp[i] = -data.Data[i];
			}
		}
		// Negation flips and swaps the bounds: [1,4] becomes [-4,-1]. A constant block simply
		// becomes the negated constant with the same extents.
		var range = new Range<float>( -data.Range.Max, -data.Range.Min );
		var extents = new Range<float>( -data.Extents.Max, -data.Extents.Min );
		return new DataBlock( temp, range, extents, data.Unit, data.NumDataSources, data.XAxis, data.IsFrequency );
	}

	#endregion

	#region Parser Implimentation

	protected override Variable ParseVariable( string function, Variable variable )
	{
		return new FunctionVariable( variable, Neg, "-" + WrapAbsName( variable ), variable.IsFrequency );
	}

	protected override float ParseConstant( string function, float constant )
	{
		return -constant;
	}

	#endregion
}
