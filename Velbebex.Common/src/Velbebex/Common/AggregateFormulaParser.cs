/*
 * Rewrites formula calls such as max{A} into references to derived aggregate variables. The regex
 * pairs a name of two or more letters with a variable operand, FunctionFormulaParser.Parse drives
 * the matching, and ParseVariable supplies the replacement variable. Aggregators are cached in a
 * static dictionary, so every parser instance that meets the same function and variable gets one
 * shared aggregator and its accumulated state.
 */
namespace Velbebex.Common
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Text.RegularExpressions;

	public class AggregateFormulaParser : FunctionFormulaParser
	{
		/// <summary>
		/// Keyed by the lowercased call text, e.g. "max(a)"; being static, the cache outlives any
		/// single parser.
		/// </summary>
		private static readonly Dictionary<string, IDataProcessor> processedData = new Dictionary<string, IDataProcessor>();

		private readonly List<string> names=new List<string>(new[]{"average", "min" , "max"  , "peak"  });

		public AggregateFormulaParser(Dictionary<string, Variable> variables) : base(variables)
		{
			string str3 = this.BuildNamedVariable(VariableGroup);
			string str4 = this.BuildNamedGroup(SymbolGroup, @"[a-zA-Z]{2,}");
			// The symbol must sit directly before the operand, so "max{A}" matches with symbol
			// "max" and variable "{A}".
			pattern = new Regex(str4 + str3, RegexOptions.Compiled);
		}

		protected override bool IsFunction(string function)
		{
			return names.IndexOf(function.ToLower(CultureInfo.InvariantCulture)) > -1;
		}

		protected override float ParseConstant(string function, float constant)
		{
			throw new NotSupportedException();
		}

		protected override Variable ParseVariable(string function, Variable variable)
		{
			IDataProcessor item;
			string str2 = (function + "(" + variable.Name + ")").ToLower();
			if (!processedData.TryGetValue(str2, out item))
			{
				switch (function.ToLower(CultureInfo.InvariantCulture))
				{
					case "average":
						item = new AverageAggregator();
						break;
					case "min":
						item = new MinAggregator();
						break;
					case "max":
						item = new MaxAggregator();
						break;
					case "peak":
						item = new MinMaxAggregator();
						break;
				}
				processedData[str2] = item;
			}
			// For function "max" and variable A the new name is "max|A|"; Parse then registers it
			// under "MAX|A|" and writes "{MAX|A|}" into the formula.
			return new AggregateVariable(variable, item, function + WrapAbsName(variable), variable.IsFrequency);
		}
	}
}
