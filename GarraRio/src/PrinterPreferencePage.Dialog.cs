internal partial class PrinterPreferencePage
{
    /// <summary>
    /// The preferences dialog this page belongs to, readonly.
    /// </summary>
    private readonly PreferencesDialog dialog;
}
