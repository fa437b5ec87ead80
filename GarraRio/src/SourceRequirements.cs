internal partial class SourceRequirements
{
    private readonly int minNumSources;
    private readonly bool requiresMainLut;

    /// <summary>
    /// Stores the arguments as given, with no range check, so a zero or negative minimum reaches
    /// MinNumSources unchanged.
    /// </summary>
    public SourceRequirements(int minNumSources, SourceCapabilities sourceCapabilities, bool requiresMainLut)
    {
        this.minNumSources = minNumSources;
        this.sourceCapabilities = sourceCapabilities;
        this.requiresMainLut = requiresMainLut;
    }

    public bool RequiresMainLut
    {
        get
        {
            return requiresMainLut;
        }
    }

    public int MinNumSources
    {
        get
        {
            return minNumSources;
        }
    }

    public SourceCapabilities Capabilities
    {
        get
        {
            // Returns the value passed to the constructor; nothing here changes it.
            return sourceCapabilities;
        }
    }
}
