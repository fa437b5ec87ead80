using System.Windows.Forms;

/// <summary>
/// Base control of the pages shown in a tab of a popup or dialog.
/// </summary>
internal class ITabHost : UserControl
{
}
