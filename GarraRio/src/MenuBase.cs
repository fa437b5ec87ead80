using System.Windows.Forms;

/// <summary>
/// A menu of the main window's menu bar: the window adds its root item to its menu strip.
/// </summary>
internal abstract class MenuBase
{
    public abstract ToolStripMenuItem RootItem { get; }
}
