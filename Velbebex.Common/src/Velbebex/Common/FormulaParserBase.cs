/*
 * Shared regex vocabulary and name handling for formula parsers. The static constructor builds the
 * number, variable and operand patterns once, subclasses combine them into named groups, and
 * variables are stored and looked up under a normalized name in the dictionary passed to the
 * constructor. The number patterns use the current culture's decimal separator, as does
 * number.ToString in ReplaceFirstConstant.
 */
namespace Velbebex.Common
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Text.RegularExpressions;

	public abstract class FormulaParserBase
	{
		/// <summary>
		/// Shared with the caller and mutated by AddVariable.
		/// </summary>
		protected readonly Dictionary<string, Variable> variables ;

		protected static readonly string signedNumberPattern ;

		protected static readonly string variablePattern;

		protected static readonly string numberPattern;

		public static readonly char[] bracketChars;

		public static readonly char[] absChars;

		protected static readonly string operandPattern;

		private static EngineeringUnit undefined;

		public abstract string Parse(string formula);

		public static EngineeringUnit GetUnknownUnit()
		{
			return undefined;
		}

		/// <summary>
		/// For ('{','}') and group "x" the result is \{(?&lt;x&gt;[^\{\}]+)\}: the opening sign, at
		/// least one character that is neither sign, then the closing sign. signV needs at least
		/// two elements.
		/// </summary>
		public static string BuildDelimitedPattern(char[] signV, string groupName)
		{
			char open = signV[0];
			char close = signV[1];
			string text = string.Empty;
			if (!string.IsNullOrEmpty(groupName))
			{
				text = "?<" + groupName + ">";
			}
			return string.Concat(new object[] {
				"\\", 
				open, 
				"(", 
				text, 
				"[^\\", 
				open, 
				"\\", 
				close, 
				"]+)\\", 
				close
			});
		}

		static FormulaParserBase()
		{
			bracketChars = new char[]{'{', '}'};
			absChars = new char[]{'|','|' };
			string numberDecimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			// Exponent form, e.g. 1.5e-3, or e5 with the leading digits omitted; str2 is a plain
			// integer or decimal.
			string str3 = @"((\d+\" + numberDecimalSeparator + @"\d+|\d*)[eE][\+-]?\d+)";
			string str2 = @"(\d+(\" + numberDecimalSeparator + @"\d+)?)";
			numberPattern = @"(" + str3 + @"|" + str2 + @")";
			signedNumberPattern = @"([\+-]?" + numberPattern + ")";
			variablePattern = BuildDelimitedPattern(bracketChars, null) + "|T|\\#\\d+|PI|I|BANDWIDTH";
			operandPattern = "(" + signedNumberPattern + "|" + variablePattern + ")";
			undefined = new EngineeringUnit("Unknown", "?", false);
		}

		protected string BuildNamedGroup(string groupName, string groupPattern)
		{
			return "(?<" + groupName + ">" + groupPattern + ")";
		}

		protected string BuildNamedVariable(string groupName)
		{
			return this.BuildNamedGroup(groupName, variablePattern);
		}

		protected string BuildNumberGroup(string groupName, bool isDimensionless)
		{
			return this.BuildNamedGroup(groupName, (isDimensionless ? signedNumberPattern : numberPattern));
		}

		/// <summary>
		/// The number group is named by simplePattern and the variable group by groupName.
		/// </summary>
		protected string BuildAlternation(string groupName, string simplePattern, bool isDimensionless)
		{
			return "(" + this.BuildNumberGroup(simplePattern, isDimensionless) + "|" + this.BuildNamedVariable(groupName) + ")";
		}

		protected string defaultBracket = "bracket";

		public FormulaParserBase(Dictionary<string, Variable> variables)
		{
			this.variables = variables;
		}

		protected void AddVariable(Variable variable)
		{
			variables[NormalizeName(variable.Name)] = variable;
		}

		protected string WrapAbsName(Variable variable)
		{
			return string.Concat(new object[]{absChars[0], NormalizeName(variable.Name), absChars[1]} );
		}

		protected string WrapBraceName(Variable variable)
		{
			return string.Concat(new object[]{bracketChars[0], NormalizeName(variable.Name), bracketChars[1]}) ;
		}

		protected bool TryGetVariable(string name, out Variable variable)
		{
			// Braces are trimmed from both ends only, so "{A}" and "A" find the same entry.
			string text = name.Trim(bracketChars);
			text = NormalizeName(text);
			return variables.TryGetValue(text, out variable);
		}

		/// <summary>
		/// "max(a b)" becomes "MAX|A:B|"; both wrappers and TryGetVariable pass through this, so
		/// their keys match.
		/// </summary>
		internal static string NormalizeName(string name)
		{
		
			return name.Replace('(', absChars[0]).Replace(')', absChars[1]).Replace(" ", ":").ToUpper( CultureInfo.InvariantCulture);
		}

		protected static string ReplaceFirstConstant(string formula, ref Match match, Regex regex, double number)
		{
			// Negative values and matches at the start of the formula are written as they are; any
			// other value gets a leading "+", so 2.5 becomes "+2.5".
			if (number < 0.0 || match.Index == 0)
			{
				formula = regex.Replace(formula, number.ToString(), 1);
			}
			else
			{
				formula = regex.Replace(formula, "+" + number, 1);
			}
			return formula;
		}

		/// <summary>
		/// A null range counts as unbounded. (2,8) with (5,12) gives (5,8), while the disjoint
		/// (1,3) and (5,9) give (0,0).
		/// </summary>
		protected static Range<int> IntersectRanges(Range<int> range1, Range<int> range2)
		{
			if (range1 == null)
			{
				return range2;
			}
			if (range2 == null)
			{
				return range1;
			}
			int num = Math.Max(range1.Min, range2.Min);
			int num2 = Math.Min(range1.Max, range2.Max);
			if (num > num2)
			{
				return new Range<int>(0, 0);
			}
			return new Range<int>(num, num2);
		}
	}
}
