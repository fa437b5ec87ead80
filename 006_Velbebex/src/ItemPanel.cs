using System.Windows.Forms;

/// <summary>
/// An item shown in a docked pane's content panel (ContentPanel, UpperSection); b() is the pane
/// height it asks for, 0 for none.
/// </summary>
internal class ItemPanel : UserControl
{
    public int b()
    {
        return this.Height;
    }
}
