using System.Windows.Forms;

/// <summary> The buffer navigator's step buttons: previous (a), next (b), first (c), last (ewt) </summary>
internal class ToolbarButtons
{
	public readonly ToolStripButton a = new ToolStripButton("<");
	public readonly ToolStripButton b = new ToolStripButton(">");
	public readonly ToolStripButton c = new ToolStripButton("|<");
	public readonly ToolStripButton ewt = new ToolStripButton(">|");
}
