using System.Windows.Forms;

/// <summary>
/// The measurements pane docked at the bottom of a graph view, below the serial-decoding tabs; the
/// docked sections keep it nearest the edge.
/// </summary>
internal class ScopePanel : UserControl
{
}
