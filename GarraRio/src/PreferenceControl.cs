using System.Windows.Forms;

/// <summary>
/// A page view of the preferences dialog.
/// </summary>
internal class PreferenceControl : UserControl
{
}
