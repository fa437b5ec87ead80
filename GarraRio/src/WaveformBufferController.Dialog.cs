internal partial class WaveformBufferController
{
    /// <summary>
    /// Preferences dialog held by this controller; readonly, so set at construction only.
    /// </summary>
    private readonly PreferencesDialog gwu;
}
