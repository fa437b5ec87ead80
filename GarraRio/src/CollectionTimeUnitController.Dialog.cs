internal partial class CollectionTimeUnitController
{
    /// <summary>
    /// Readonly, so guz can be assigned only by a constructor.
    /// </summary>
    private readonly PreferencesDialog guz;
}
