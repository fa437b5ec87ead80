/*
 * Base for binary-operator parsers. Subclasses set Matcher and supply the four abstract combiners.
 * Parse repeatedly matches the pattern: it folds constant pairs into a number, or registers a new
 * variable for the matched operation. It then writes that result back into the formula text, and
 * stops once a pass changes nothing.
 */
using System;
using Velbebex.Common;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public abstract class RegexParserBase : FormulaParserBase
{
	/// <summary>
	/// Assigned by each subclass constructor. Match and Parse read it, so it must be set before
	/// Parse runs.
	/// </summary>
	protected Regex Matcher;

	protected static string
		LeftVariableGroup = "leftVar",
		RightVariableGroup = "rightVar",
		LeftConstantGroup = "leftConst",
		RightConstantGroup = "rightConst",
		SymbolGroup = "symbol";

	protected abstract float ParseConstants( string function, float left, float right );
	protected abstract Variable ParseVariables( string function, Variable left, Variable right );
	protected abstract Variable ParseVariableLeft( string function, Variable variable, float constant );
	protected abstract Variable ParseVariableRight( string function, float constant, Variable variable );

	public RegexParserBase( Dictionary<string, Variable> variables )
		: base( variables )
	{
	}

	protected virtual bool Match( ref string formula, out Match match )
	{
		match = Matcher.Match( formula );
		return match.Success;
	}

	public override string Parse( string formula )
	{
		Match match;
		while( Match( ref formula, out match ) )
		{
			string lastFormula = formula;
			string symbol = match.Groups[SymbolGroup].Value;
			Variable newVariable = null;

			//parse leftSide
			string leftConstStr = match.Groups[LeftConstantGroup].Value;
			// A constant written as e3 becomes 1e3 = 1000, because float.TryParse rejects an
			// exponent without a leading digit.
			if( !string.IsNullOrEmpty( leftConstStr ) && leftConstStr.Substring( 0, 1 ).ToLower() == "e" ) //if it starts with "E", prepend a "1"
			{
				leftConstStr = "1" + leftConstStr;
			}
			string rightConstStr = match.Groups[RightConstantGroup].Value;
			if( !string.IsNullOrEmpty( rightConstStr ) && rightConstStr.Substring( 0, 1 ).ToLower() == "e" ) //if it starts with "E", prepend a "1"
			{
				rightConstStr = "1" + rightConstStr;
			}
			float leftConst;
			float rightConst;

			Variable leftVar;
			Variable rightVar;
			if( float.TryParse( leftConstStr, out leftConst ) ) //is constant
			{
				if( float.TryParse( rightConstStr, out rightConst ) ) //is constant
				{
					formula = ReplaceFirstConstant( formula, ref match, Matcher, ParseConstants( symbol, leftConst, rightConst ) );
				}
				else if( TryGetVariable( match.Groups[RightVariableGroup].Value, out rightVar ) )
				{
					newVariable = ParseVariableRight( symbol, leftConst, rightVar );
				}
			}
			else if( TryGetVariable( match.Groups[LeftVariableGroup].Value, out leftVar ) ) //if not, and is variable
			{
				//parse rightSide
				if( float.TryParse( rightConstStr, out rightConst ) ) //is constant
				{
					newVariable = ParseVariableLeft( symbol, leftVar, rightConst );
				}
				else if( TryGetVariable( match.Groups[RightVariableGroup].Value, out rightVar ) ) //if not, and is variable
				{
					// Two variables are combined only when at least one has a single data source.
					// Otherwise nothing is replaced and the loop ends.
					if( leftVar.NumDataSources == 1 || rightVar.NumDataSources == 1 )
						newVariable = ParseVariables( symbol, leftVar, rightVar );
				}
			}

			if( newVariable != null )
			{
				AddVariable( newVariable );
				// Only the first match is replaced, by the new variable's braced name, so later
				// passes see it as an ordinary operand.
				formula = Matcher.Replace( formula, WrapBraceName( newVariable ), 1 );
			}
			// Ends the loop when a pass changed nothing, for example on an unknown variable name.
			// Without this check the same match would repeat forever.
			if( formula == lastFormula ) break;
		}
		return formula;
	}

}
