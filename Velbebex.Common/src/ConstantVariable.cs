/// <summary>
/// A really simple variable that holds a value and nothing else
/// </summary>
public class ConstantVariable : Variable
{
    /// <summary>
    /// The name is fixed while the value can be changed with SetValue.
    /// </summary>
    private readonly string name;

    // let us alter the value of the variable but NOT the name
    private float value;

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="name">The name of the variable</param>
    /// <param name="value">The constant's value</param>
    public ConstantVariable(string name, float value)
    {
        this.name = name;
        this.value = value;
    }

    /// <summary>
    /// Gets the amount of available data sources - there is only 1, and no more
    /// </summary>
    public uint NumDataSources
    {
        get
        {
            // A constant always supplies exactly one data source.
            return 1;
        }
    }

    /// <summary>
    /// Returns whether the variable can evaluate (don't need to calculate it first)
    /// </summary>
    /// <param name="bufferIndex"></param>
    /// <returns></returns>
    public bool CanEvaluate(uint bufferIndex)
    {
        // A constant needs no prior calculation and can be evaluated for any buffer index.
        return true;
    }

    /// <summary>
    /// Evalutes the variable
    /// </summary>
    /// <param name="calculateResult"></param>
    /// <param name="bufferIndex"></param>
    /// <returns></returns>
    public DataBlock[] Evaluate(bool calculateResult, uint bufferIndex)
    {
        // Each call returns a fresh block holding the current value, so a later SetValue shows on
        // the next evaluation.
        return new DataBlock[] { new DataBlock(this.value, false) };
    }

    /// <summary>
    /// gets the name of the constant
    /// </summary>
    public string Name
    {
        get
        {
            return this.name;
        }
    }

    /// <summary>
    /// Gets the non-communications name of the constant
    /// </summary>
    public string LocalisedName
    {
        get
        {
            // A constant has no separate localised name, so both names are the same and are never
            // swapped during localisation.
            return this.name;
        }
    }

    /// <summary>
    /// Returns if constant
    /// </summary>
    public bool IsConstant
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Returns if frequency
    /// </summary>
    public bool IsFrequency
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// gets the value
    /// </summary>
    public float Value { get { return this.value; } }

    /// <summary>
    /// sets the value
    /// </summary>
    /// <param name="value"></param>
    public void SetValue(float value)
    {
        // Only the value may change; the name given at construction is kept.
        this.value = value;
    }
}
