internal partial class SourceRequirements
{
    /// <summary>
    /// Readonly, so only a constructor can assign it.
    /// </summary>
    private readonly SourceCapabilities sourceCapabilities;
}
