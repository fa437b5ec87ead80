using System.Diagnostics;
using System.Drawing;

/// <summary>
/// Describes a maths formula together with its display settings.
/// </summary>
[DebuggerDisplay("MathsFormula {ToMathsFormula().Name}")]
public class FormulaItem {
    /// <summary>
    /// Contains the default color of the line.
    /// </summary>
    private static readonly Color DefaultColor = Color.Black;
    
    /// <summary>
    /// Contains the name of this maths formula.
    /// </summary>
    private string name;

    /// <summary>
    /// Contains the color of the isoline.
    /// </summary>
    private Color color;

    /// <summary>
    /// Contains the custom formula, if it differs from the name.
    /// </summary>
    private string alternateName;

    /// <summary>
    /// Contains the range.
    /// </summary>
    private Range<float> range;

    /// <summary>
    /// Contains the engineering unit.
    /// </summary>
    private EngineeringUnit unit;

    /// <summary>
    /// Contains the variable repository to check global variables against.
    /// </summary>
    private readonly VariableRepository variableRepository;

    /// <summary>
    /// Initializes a new instance of the <see cref="FormulaItem"/> class.
    /// </summary>
    /// <param name="variableRepository">The variable repository.</param>
    /// <param name="formula">The maths formula description.</param>
    public FormulaItem(VariableRepository variableRepository, MathsFormula formula) {
        // Start with the default color.
        this.color = FormulaItem.DefaultColor;
        this.variableRepository = variableRepository;
        // With no formula, the name, range, unit and alternate name stay null and the colour is
        // DefaultColor.
        if (formula != null) {
            this.name = formula.Formula;
            this.color = formula.Colour;

            // Only store the custom formula if the names differ and 
            // they don't map to the same localised text.
            this.alternateName = (formula.Formula == formula.Name || variableRepository.ApplyNamesToLocalised(formula.Formula)
                == variableRepository.ApplyNamesToLocalised(formula.Name)) ? null : formula.Name;

            this.range = formula.Range;
            this.unit = formula.Unit;
        }
    }

    /// <summary>
    /// Converts this instance into a maths formula.
    /// </summary>
    /// <returns>A <see cref="MathsFormula"/>, or null if the conversion is not possible.</returns>
    public MathsFormula ToFormula() {
        if (!this.CanResolve()) {
            return null;
        }
        return this.CreateFormula();
    }

    /// <summary>
    /// Converts this instance into a maths formula.
    /// </summary>
    /// <returns>A <see cref="MathsFormula"/></returns>
    private MathsFormula CreateFormula() {
        return new MathsFormula(this.name, this.color, this.alternateName, this.range, this.unit);
    }

    /// <summary>
    /// Determines whether the formula can be resolved by the variable repository.
    /// </summary>
    public bool CanResolve() {
        // See that we can successfully compute the maths formula using the current values.
        if (string.IsNullOrEmpty(this.GetName())) {
            return false;
        }

        MathsFormula formula = this.CreateFormula();
        // Resolving registers the variable in the repository, so it is removed again straight
        // after, leaving the repository unchanged.
        Variable tree = this.variableRepository.GetVariable(formula);
        this.variableRepository.RemoveResolvedVariable(formula);
        return !(tree == null);
    }

    /// <summary>
    /// Gets the unit of the calculated result.
    /// </summary>
    /// <returns>Null on failure, or the unit on success.</returns>
    public EngineeringUnit GetCalculatedUnit() {
        EngineeringUnit ret = null;
        if (this.CanResolve()) {
            // Calculate the maths.
            MathsFormula formula = this.CreateFormula();
            Variable tree = this.variableRepository.GetVariable(formula);

            // Evaluation runs only to read the unit and range of the first result block; the
            // resolved variable is then removed as in CanResolve.
            DataBlock[] sampleResult = tree.Evaluate(false, 0);
            if (sampleResult != null && sampleResult.Length > 0 && sampleResult[0] != null) {
                ret = sampleResult[0].Unit;
            }

            this.variableRepository.RemoveResolvedVariable(formula);
        }
        return ret;
    }

    /// <summary>
    /// Gets the calculated range on success.
    /// </summary>
    /// <returns>Null on failure, or a range on success.</returns>
    public Range<float> GetCalculatedRange() {
        Range<float> ret = null;
        if (this.CanResolve()) {
            // Calculate the maths.
            MathsFormula formula = this.CreateFormula();
            Variable tree = this.variableRepository.GetVariable(formula);

            DataBlock[] sampleResult = tree.Evaluate(false, 0);
            if (sampleResult != null && sampleResult.Length > 0 && sampleResult[0] != null) {
                ret = sampleResult[0].Range;
            }

            this.variableRepository.RemoveResolvedVariable(formula);
        }
        return ret;
    }

    /// <summary>
    /// Gets the name of this maths formula.
    /// </summary>
    public string GetName() {
        return this.name;
    }

    /// <summary>
    /// Sets the name of this maths formula.
    /// </summary>
    public void SetName(string value) {
        this.name = value;
    }

    /// <summary>
    /// Gets the color of the isoline.
    /// </summary>
    public Color GetColor() {
        return this.color;
    }

    /// <summary>
    /// Sets the color of the isoline.
    /// </summary>
    public void SetColor(Color value) {
        this.color = value;
    }

    /// <summary>
    /// Gets the custom formula.
    /// </summary>
    /// <returns>The custom formula.</returns>
    public string GetAlternateName() {
        return this.alternateName;
    }

    /// <summary>
    /// Sets the custom formula; it is cleared when it equals the name.
    /// </summary>
    public void SetAlternateName(string value) {
        // The name is compared as it stands, so changing the name later does not clear an
        // alternate name that becomes equal.
        this.alternateName = null;
        if (this.name != value) {
            this.alternateName = value;
        }
    }

    /// <summary>
    /// Gets the range.
    /// </summary>
    public Range<float> GetRange() {
        return this.range;
    }

    /// <summary>
    /// Sets the range.
    /// </summary>
    public void SetRange(Range<float> value) {
        this.range = value;
    }

    /// <summary>
    /// Gets the engineering unit.
    /// </summary>
    public EngineeringUnit GetUnit() {
        return this.unit;
    }

    /// <summary>
    /// Sets the engineering unit.
    /// </summary>
    public void SetUnit(EngineeringUnit value) {
        this.unit = value;
    }

    /// <summary>
    /// Gets the formula string, if any.
    /// </summary>
    /// <returns>The formula string, null if no formula exists.</returns>
    public string GetFormulaText() {
        MathsFormula mathsFormula = this.ToFormula();
        if (mathsFormula != null) {
            return mathsFormula.Description;
        }
        return null;
    }
}
