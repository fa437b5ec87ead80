using System.Windows.Forms;

/// <summary>
/// A toolbar button dropping down a control.
/// </summary>
internal class PopupButton : ToolStripDropDownButton
{
    public PopupButton(string text, Control popup)
        : base(text)
    {
        ToolStripDropDown dropDown = new ToolStripDropDown();
        dropDown.Items.Add(new ToolStripControlHost(popup) { AutoSize = false, Size = popup.Size });
        DropDown = dropDown;
    }

    public void ShowPopup()
    {
        ShowDropDown();
    }
}
