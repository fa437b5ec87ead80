/*
 * Rewrites function calls in a formula one match at a time. Each match whose symbol IsFunction
 * accepts is replaced either by a computed constant or by a reference to a newly registered
 * derived variable, and the search repeats until no accepted match changes the text.
 */
namespace Velbebex.Common
{
	using System;
	using System.Collections.Generic;
	using System.Text.RegularExpressions;

	public abstract class FunctionFormulaParser : FormulaParserBase
	{
		/// <summary>
		/// Set by the subclass constructor; it needs the symbol group and a constant or variable
		/// group.
		/// </summary>
		protected Regex pattern ;

		protected abstract Variable ParseVariable(string function, Variable variable);

		protected abstract float ParseConstant(string function, float constant);

		public FunctionFormulaParser(Dictionary<string, Variable> variables) : base(variables){}

		protected virtual bool IsFunction(string function)
		{
			return true;
		}

		public override string Parse(string formula)
		{
			Match match = pattern.Match(formula);
			// Scanning ends at the first match that is not a function, even if later text contains
			// one.
			while (match.Success && IsFunction(match.Groups[SymbolGroup].Value))
			{
				string text = formula;
				float number;
				// When the pattern has no const group, the value is empty, so TryParse fails and
				// the variable branch runs.
				if (float.TryParse(match.Groups[ConstantGroup].Value, out number))
				{
					formula = FormulaParserBase.ReplaceFirstConstant(formula, ref match, pattern, (double) ParseConstant(match.Groups[SymbolGroup].Value , number));
				}
				else
				{
					Variable variable;
					if (this.TryGetVariable(match.Groups[VariableGroup].Value, out variable))
					{
						Variable variable2 = ParseVariable(match.Groups[SymbolGroup].Value, variable);
						this.AddVariable(variable2);
						formula = pattern.Replace(formula, this.WrapBraceName(variable2), 1);
					}		 
				 
				}
				// An unknown variable leaves the formula unchanged; stopping here avoids matching
				// the same text forever.
				if (text == formula)
				{
					break;
				}
				match = pattern.Match(formula);
			}
			return formula;
		}

		protected static string VariableGroup="var";

		protected static string ConstantGroup="const";

		protected static string SymbolGroup="symbol";
	}
}
