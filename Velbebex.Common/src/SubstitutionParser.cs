using Velbebex.Common;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Puts the braces round each known variable name written bare in a formula.
/// </summary>
public class SubstitutionParser : FormulaParserBase
{
	public SubstitutionParser(Dictionary<string, Variable> variables) : base(variables)
	{
	}

	public override string Parse(string formula)
	{
		foreach (string name in variables.Keys)
		{
			formula = Regex.Replace(formula, "(?<![\\w{])" + Regex.Escape(name) + "(?![\\w}])", bracketChars[0] + name + bracketChars[1]);
		}
		return formula;
	}
}
