internal partial class FilePreferenceController
{
    /// <summary>
    /// Readonly, so it can be assigned only during construction.
    /// </summary>
    private readonly PreferencesDialog gvg;
}
