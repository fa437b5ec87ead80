using System;
using Velbebex.Common;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;

/// <summary>
/// Holds the device variables and the user variables, and resolves formulas into variables
/// </summary>
public class VariableRepository
{
    /// <summary>
    /// characters that mark a normalised name and may not appear in a formula
    /// </summary>
    public static readonly char[] nameSeparators = new char[] { ':' };

    /// <summary>
    /// finds the places where a multiplication is implied
    /// </summary>
    private static readonly Regex implicitMultiplicationRegex;

    /// <summary>
    /// finds the innermost bracketed expressions
    /// </summary>
    private static readonly Regex bracketRegex;

    /// <summary>
    /// variables created by the device nodes
    /// </summary>
    private readonly Dictionary<string, Variable> deviceVariables = new Dictionary<string, Variable>();

    /// <summary>
    /// variables added by the user
    /// </summary>
    private readonly Dictionary<string, Variable> customVariables = new Dictionary<string, Variable>();

    /// <summary>
    /// combined variables used by the parsers
    /// </summary>
    private readonly Dictionary<string, Variable> combinedVariables = new Dictionary<string, Variable>();

    private readonly AdditionParser additionParser;
    private readonly MultiplicationParser multiplicationParser;
    private readonly PowerParser powerParser;
    private readonly FunctionParser functionParser;
    private readonly SubstitutionParser substitutionParser;
    private readonly DelayParser delayParser;
    private readonly AggregateFormulaParser aggregateParser;
    private readonly NegationParser negationParser;

    /// <summary>
    /// formula -> resolved variable map
    /// </summary>
    private readonly Dictionary<MathsFormula, Variable> codeSeriesDictionary = new Dictionary<MathsFormula, Variable>();

    private readonly Dictionary<string, Regex> localisedToNonLocalisedCache = new Dictionary<string, Regex>();
    private readonly Dictionary<string, Regex> nonLocalisedToLocalisedCache = new Dictionary<string, Regex>();

    /// <summary>
    /// The bracket characters are escaped because they are used inside regex character classes; the
    /// pattern inserts "*" at implied products such as "2(", ")x", "PIx" or "2EXP".
    /// </summary>
    static VariableRepository()
    {
        string openBracket = "\\" + FormulaParserBase.bracketChars[0];
        string closeBracket = "\\" + FormulaParserBase.bracketChars[1];
        string beforeOpening = "(?<=[\\d\\)" + closeBracket + "])(?=[\\#a-df-z\\(" + openBracket + "])";
        string beforeDigit = "(?<=[\\)" + closeBracket + "])(?=\\d)";
        implicitMultiplicationRegex = new Regex(
            beforeOpening + "|(?<=pi)(?=[^\\+\\-\\*\\\\/\\^)])|" + beforeDigit + "|(?<=[^\\+\\-\\*\\\\/,\\^\\(" + openBracket + "])(?=exp)",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);
        // Matches only brackets with no nested brackets inside, so repeated matching reduces from
        // the innermost outwards; a trailing "^" is captured so a bracketed base keeps its power.
        bracketRegex = new Regex(
            "([a-z]*)(?<bracket>(\\[(?<in>[^\\[\\]\\(\\)]+)\\])|(\\((?<in>[^\\(\\)\\[\\]]+)\\)))(?<indice>\\^?)",
            RegexOptions.Compiled);
    }

    /// <summary>
    /// copies the device and user variables of another repository
    /// </summary>
    /// <param name="variableRepository"></param>
    public VariableRepository(VariableRepository variableRepository)
        : this((IEnumerable<Variable>)(variableRepository == null || variableRepository.deviceVariables == null
            ? null
            : variableRepository.deviceVariables.Values))
    {
        // The chained constructor has already added PI and I, so copied user variables with those
        // keys are skipped instead of throwing on a duplicate key.
        if (variableRepository != null)
        {
            foreach (KeyValuePair<string, Variable> kvp in variableRepository.customVariables)
            {
                if (!this.customVariables.ContainsKey(kvp.Key))
                {
                    this.customVariables.Add(kvp.Key, kvp.Value);
                }
            }
        }
    }

    /// <summary>
    /// creates the repository for the given device variables
    /// </summary>
    /// <param name="deviceVariables"></param>
    public VariableRepository(IEnumerable<Variable> deviceVariables)
    {
        this.AddUserVariable(new ConstantVariable("PI", 3.1415927f));
        this.AddUserVariable(new ConstantVariable("I", 1f));

        if (deviceVariables != null)
        {
            foreach (Variable variable in deviceVariables)
            {
                // Keys are normalised so lookups from formulas, which are upper-cased and
                // space-free, match regardless of case or spaces.
                this.deviceVariables[this.NormaliseVariableName(variable.Name)] = variable;
                if (variable.Name != variable.LocalisedName)
                {
                    // The lookbehind and lookahead keep replacements away from parts of longer
                    // words and from text inside braces.
                    this.localisedToNonLocalisedCache[variable.Name] = new Regex(
                        "(?<!{[^}]*|\\w)" + Regex.Escape(variable.LocalisedName) + "(?!\\w|[^{]*})",
                        RegexOptions.IgnoreCase | RegexOptions.Compiled);
                    this.nonLocalisedToLocalisedCache[variable.LocalisedName] = new Regex(
                        "(?<!{[^}]*|\\w)" + Regex.Escape(variable.Name) + "(?!\\w|[^{]*})",
                        RegexOptions.IgnoreCase | RegexOptions.Compiled);
                }
            }
        }

        // Every parser shares the one combinedVariables dictionary, so refilling it in
        // UpdateCombinedVariables is seen by all of them without rebuilding the parsers.
        this.delayParser = new DelayParser(this.combinedVariables);
        this.aggregateParser = new AggregateFormulaParser(this.combinedVariables);
        this.additionParser = new AdditionParser(this.combinedVariables);
        this.multiplicationParser = new MultiplicationParser(this.combinedVariables);
        this.powerParser = new PowerParser(this.combinedVariables);
        this.functionParser = new FunctionParser(this.combinedVariables);
        this.substitutionParser = new SubstitutionParser(this.combinedVariables);
        this.negationParser = new NegationParser(this.combinedVariables);
    }

    /// <summary>
    /// sets the value of the I constant
    /// </summary>
    /// <param name="value"></param>
    public void SetConstant(float value)
    {
        ((ConstantVariable)customVariables["I"]).SetValue(value);
    }

    /// <summary>
    /// gets the device variables
    /// </summary>
    public System.Collections.IEnumerable Variables { get { return this.deviceVariables.Values; } }

    /// <summary>
    /// gets the aggregate variables
    /// </summary>
    public System.Collections.Generic.IEnumerable<AggregateVariable> ValueVariables
    {
        get
        {
            List<AggregateVariable> valueVariables = new List<AggregateVariable>();
            foreach (KeyValuePair<string, Variable> kvp in this.combinedVariables)
            {
                if (kvp.Value is AggregateVariable)
                {
                    valueVariables.Add((AggregateVariable)kvp.Value);
                }
            }

            return valueVariables;
        }
    }
    /// <summary>
    /// gets the variable for a given formula
    /// </summary>
    public Variable GetVariable(MathsFormula codeSeries)
    {
        // Stays null when the formula is null or resolves to a constant, and a null result is
        // never cached.
        Variable v = null;

        // replace the localised names in the formula and its name
        MathsFormula _codeSeries = ReplaceUnits(codeSeries);

        // check we haven't made this guy already
        if (_codeSeries != null && this.codeSeriesDictionary.TryGetValue(_codeSeries, out v))
        {
            return v;
        }

        // upate the map of resolved variables
        this.UpdateCombinedVariables();

        // The combined map is refreshed before parsing so user variables added or renamed since
        // the last call are visible.
        if (_codeSeries != null)
        {
            v = ParseCodeSeriesString(_codeSeries.Formula);
        }

        // rebuild the variables already made
        this.UpdateCodeSeriesDictionary();

        // Every cached formula is reparsed after each new one, so all cached variables are rebuilt
        // against the current combined map.
        if (v != null)
        {
            this.codeSeriesDictionary[_codeSeries] = v;
        }
        return v;
    }

    /// <summary>
    /// rebuilds the variables held for each formula
    /// </summary>
    private void UpdateCodeSeriesDictionary()
    {
        // Iterates a copy because assigning into codeSeriesDictionary while enumerating its own
        // keys would throw.
        Dictionary<MathsFormula, Variable> newDictionary = new Dictionary<MathsFormula, Variable>(this.codeSeriesDictionary);

        // this forces all the variables being used to be flushed out and new ones made
        foreach (MathsFormula cs in newDictionary.Keys)
        {
            // A formula that no longer resolves is stored as null rather than removed.
            this.codeSeriesDictionary[cs] = ParseCodeSeriesString(cs.Formula);
        }
    }

    /// <summary>
    /// gets the variable for a given name if one exists
    /// </summary>
    /// <param name="variable"></param>
    public Variable GetUserVariable(string variable)
    {
        Variable var;
        this.customVariables.TryGetValue(this.NormaliseVariableName(variable), out var);
        return var;
    }

    /// <summary>
    /// adds a variable
    /// </summary>
    /// <param name="variable"></param>
    public void AddUserVariable(Variable variable)
    {
        if (variable != null)
        {
            string name = this.NormaliseVariableName(variable.Name);
            // Throws if a variable with the same normalised name is already present.
            this.customVariables.Add(name, variable);
        }
    }
    /// <summary>
    /// removes a variable
    /// </summary>
    /// <param name="variable"></param>
    public void RemoveUserVariable(Variable variable)
    {
        if (variable != null)
        {
            string name = this.NormaliseVariableName(variable.Name);
            this.customVariables.Remove(name);
        }
    }
    /// <summary>
    /// removes a variable
    /// </summary>
    /// <param name="variable"></param>
    public void RemoveUserVariableByName(string variable)
    {
        this.customVariables.Remove(this.NormaliseVariableName(variable));
    }
    /// <summary>
    /// remaps a variable name to a differnt key. Only changin the key name, and not the actual Variable.Name property 
    /// of the underlying variable allows remapping of arbitray names
    /// </summary>
    /// <param name="oldVariableName"></param>
    /// <param name="newVariableName"></param>
    public void RenameUserVariable(string oldVariableName, string newVariableName)
    {
        oldVariableName = this.NormaliseVariableName(oldVariableName);
        // An unknown old name does nothing; an existing new name makes Add throw and the old key
        // is kept.
        if (this.customVariables.ContainsKey(oldVariableName))
        {
            Variable toRemap = this.customVariables[oldVariableName];
            if (toRemap != null)
            {
                string newName = this.NormaliseVariableName(newVariableName);
                if (newName != oldVariableName)
                {
                    this.customVariables.Add(newName, toRemap);
                    this.customVariables.Remove(oldVariableName);
                }
            }
        }
    }

    /// <summary>
    /// normalises a variable name to the form used as a key
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    private string NormaliseVariableName(string name)
    {
        // Round brackets become the abs characters so a name containing them cannot be mistaken
        // for a bracketed expression; e.g. "a (b)" gives "A:" followed by B wrapped in the abs
        // characters.
        return this.RemapNormalisedNonLocaliedNameToLocalisedName(
            name.Replace('(', FormulaParserBase.absChars[0])
                .Replace(')', FormulaParserBase.absChars[1])
                .Replace(" ", ":")
                .ToUpper(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// replaces the localised names in the formula and its name
    /// </summary>
    private MathsFormula ReplaceUnits(MathsFormula codeSeries)
    {
        if (codeSeries != null)
        {
            return new MathsFormula(ApplyLocalisedToNames(codeSeries.Formula),
                codeSeries.Colour,
                ApplyNamesToLocalised(codeSeries.Name),
                codeSeries.Range,
                codeSeries.Unit);
        }

        return null;
    }
    /// <summary>
    /// Updates a dictionary of resolved varibales
    /// </summary>
    private void UpdateCombinedVariables()
    {
        // clear the previous crap
        this.combinedVariables.Clear();

        // copies in references to any variables I might have used
        foreach (System.Collections.Generic.KeyValuePair<string, Variable> kvp in this.deviceVariables)
        {
            // Device variables go in first; a user variable with the same key is skipped.
            this.combinedVariables.Add(kvp.Key, kvp.Value);
        }

        // copies in references to any variables I might have used
        foreach (System.Collections.Generic.KeyValuePair<string, Variable> kvp in this.customVariables)
        {
            if (!this.combinedVariables.ContainsKey(kvp.Key))
            {
                this.combinedVariables.Add(kvp.Key, kvp.Value);
            }
        }
    }

    /// <summary>
    /// Converts from a localised name to a communications name
    /// </summary>
    /// <param name="normalisedCode"></param>
    /// <returns></returns>
    private string RemapNormalisedNonLocaliedNameToLocalisedName(string normalisedCode)
    {
        // Only names that are not already device keys are looked up by their localised name.
        if (!this.deviceVariables.ContainsKey(normalisedCode))
        {
            foreach (var variable in this.deviceVariables.Values)
            {
                if (variable.LocalisedName != null && NormaliseNameText(variable.LocalisedName) == normalisedCode)
                {
                    // found it
                    return NormaliseNameText(variable.Name);
                }
            }
        }

        return normalisedCode;
    }

    /// <summary>
    /// applies the bracket, space and case normalisation to a name
    /// </summary>
    private static string NormaliseNameText(string name)
    {
        return name.Replace('(', FormulaParserBase.absChars[0])
            .Replace(')', FormulaParserBase.absChars[1])
            .Replace(" ", ":")
            .ToUpper(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Converts from a normalised variable name to a localised one
    /// </summary>
    /// <param name="normalisedName"></param>
    public string GetLocalisedName(string normalisedName)
    {
        Variable var;
        if (this.deviceVariables.TryGetValue(normalisedName, out var))
        {
            return var.LocalisedName;
        }

        return normalisedName;
    }

    /// <summary>
    /// searches and replaces all the localised names in the string with the variable names
    /// </summary>
    /// <param name="codeString"></param>
    /// <returns></returns>
    public string ApplyLocalisedToNames(string codeString)
    {
        // check this guy isn't null
        if (string.IsNullOrEmpty(codeString))
        {
            // Empty input gives null, not an empty string.
            return null;
        }

        foreach (System.Collections.Generic.KeyValuePair<string, Regex> kvp in this.localisedToNonLocalisedCache)
        {
            codeString = kvp.Value.Replace(codeString, kvp.Key);
        }

        return codeString;
    }

    /// <summary>
    /// searches and replaces all the non-localised names in the string with the localised names
    /// </summary>
    /// <param name="codeString"></param>
    /// <returns></returns>
    public string ApplyNamesToLocalised(string codeString)
    {
        foreach (System.Collections.Generic.KeyValuePair<string, Regex> kvp in this.nonLocalisedToLocalisedCache)
        {
            codeString = kvp.Value.Replace(codeString, kvp.Key);
        }
        return codeString;
    }

    /// <summary>
    /// removes a variable
    /// </summary>
    /// <param name="codeSeries"></param>
    public void RemoveResolvedVariable(MathsFormula codeSeries)
    {
        if (codeSeries != null)
        {
            // replace the localised names in the formula and its name
            MathsFormula toRemove = ReplaceUnits(codeSeries);

            if (this.codeSeriesDictionary.ContainsKey(toRemove))
            {
                this.codeSeriesDictionary.Remove(toRemove);

                // upate the map of resolved variables
                this.UpdateCombinedVariables();

                // this forces all the variables being used to be flushed out and new ones made
                this.UpdateCodeSeriesDictionary();
            }
        }
    }

    /// <summary>
    /// parses a formula into a variable, returning null for constants and invalid formulas
    /// </summary>
    /// <param name="formula"></param>
    /// <returns></returns>
    private Variable ParseCodeSeriesString(string formula)
    {
        Variable variable = null;

        // Names already normalised contain ':' or abs characters, which a typed formula must not
        // contain, so such input is refused.
        if (string.IsNullOrEmpty(formula)
            || formula.IndexOfAny(nameSeparators) > -1
            || formula.IndexOfAny(FormulaParserBase.absChars) > -1)
        {
            return null;
        }

        try
        {
            // normalise the names of the bracketed variables
            Regex variableRegex = new Regex(FormulaParserBase.BuildDelimitedPattern(FormulaParserBase.bracketChars, "variable"));
            MatchCollection variableMatches = variableRegex.Matches(formula);
            foreach (Match variableMatch in variableMatches)
            {
                // Bracketed names are normalised before spaces are stripped, so a name such as "[a
                // b]" keeps its ':' separator.
                formula = formula.Replace(variableMatch.Value, this.NormaliseVariableName(variableMatch.Value));
            }

            // Upper-casing here means every later regex and key lookup works on upper-case text.
            formula = formula.Replace(" ", string.Empty).ToUpper(CultureInfo.InvariantCulture);
            formula = implicitMultiplicationRegex.Replace(formula, "*");
            formula = this.ApplyLocalisedToNames(formula);

            // reduce the innermost brackets first
            Match match = bracketRegex.Match(formula);
            while (match.Success)
            {
                string previous = formula;
                // A power follows this bracket, so the reduced body is wrapped in the power
                // delimiters for PowerParser.
                if (match.Groups["indice"].Value.Length > 0)
                {
                    formula = formula.Replace(match.Value, string.Concat(
                        PowerParser.PowerDelimiters[0],
                        match.Groups[1].Value,
                        this.ReduceFormula(match.Groups["in"].Value),
                        PowerParser.PowerDelimiters[1],
                        match.Groups["indice"].Value));
                }
                else if (match.Value[0] != '[')
                {
                    formula = formula.Replace(match.Value, this.ReduceFormula(match.Groups["in"].Value));
                }
                else
                {
                    // Square brackets mark a variable name, so the reduced text is kept with a
                    // leading "@".
                    formula = formula.Replace(match.Value, "@" + this.ReduceFormula(match.Groups["in"].Value));
                }

                // Stops when a replacement makes no progress, which would otherwise loop forever.
                if (formula == previous)
                {
                    break;
                }

                match = bracketRegex.Match(formula);
            }

            // The fully reduced text must equal a key in the combined map; a leading '+' or
            // surrounding bracket chars are stripped first.
            string key = this.ReduceFormula(formula).TrimStart(new char[] { '+' }).Trim(FormulaParserBase.bracketChars);
            this.combinedVariables.TryGetValue(key, out variable);
        }
        catch (Exception ex)
        {
            // Any parse failure is logged and treated as an unresolved formula.
            Log2.WriteEntry(TraceLevel.Info, ex.Message);
            variable = null;
        }

        // Constants are rejected, so a formula such as "2*PI" yields null.
        if (variable != null && !variable.IsConstant)
        {
            return variable;
        }

        return null;
    }

    /// <summary>
    /// runs the parsers over the formula until it no longer changes
    /// </summary>
    /// <param name="formula"></param>
    /// <returns></returns>
    private string ReduceFormula(string formula)
    {
        // The parsers run in precedence order and repeat until a full pass changes nothing.
        string previous;
        do
        {
            previous = formula;
            formula = this.delayParser.Parse(formula);
            formula = this.aggregateParser.Parse(formula);
            formula = this.negationParser.Parse(formula);
            formula = this.functionParser.Parse(formula);
            formula = this.powerParser.Parse(formula);
            formula = this.multiplicationParser.Parse(formula);
            formula = this.additionParser.Parse(formula);
            // A double negation produced by the parsers cancels out.
            if (formula.StartsWith("--"))
            {
                formula = formula.Substring(2);
            }
        }
        while (previous != formula);

        return formula;
    }
}
