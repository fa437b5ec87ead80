internal partial class SincFilterPage
{
    /// <summary>
    /// The owning preferences dialog. It is readonly, so only a constructor can assign it.
    /// </summary>
    private readonly PreferencesDialog dialog;
}
