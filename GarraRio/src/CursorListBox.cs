using System.Windows.Forms;

/// <summary>
/// The list box of a view's cursor (ruler) features, handed to its marker controller and state
/// writer.
/// </summary>
internal class CursorListBox : ListBox
{
}
