using System.Windows.Forms;

/// <summary>
/// Base of the controllers of the capture window's docked panes (upper section, lower section,
/// measurements). A pane reports a change of its window state to a, when set: whether the change
/// was automatic, and the new state.
/// </summary>
internal class LayoutHost
{
    public TypedEventHandler<bool, FormWindowState> a;
}
