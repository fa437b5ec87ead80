using System.Windows.Forms;

/// <summary>
/// A toolbar button dropping down a control.
/// </summary>
internal class PopupButton : ToolStripDropDownButton
{
    public PopupButton(string text, Control popup)
        : base(text)
    {
        // Mono scales a font-scaled control again once the drop-down parents it, past the host's size.
        if (popup is ContainerControl container)
            container.AutoScaleMode = AutoScaleMode.None;
        ToolStripDropDown dropDown = new ToolStripDropDown();
        dropDown.Items.Add(new ControlHostItem(popup) { AutoSize = false, Size = popup.AutoSize ? popup.PreferredSize : popup.Size });
        DropDown = dropDown;
    }

    public void ShowPopup()
    {
        ShowDropDown();
    }
}
