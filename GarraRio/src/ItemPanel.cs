using System.Windows.Forms;

/// <summary>
/// An item shown in a docked pane's content panel (ContentPanel, UpperSection); b() is the pane
/// height it asks for, 0 for none. The pane docks the item to fill it, so that is not its Height.
/// </summary>
internal class ItemPanel : UserControl
{
    public int AskedHeight { get; set; }

    public int b()
    {
        return AskedHeight;
    }
}
