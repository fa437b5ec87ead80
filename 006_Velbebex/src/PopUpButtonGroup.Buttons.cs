using System.Windows.Forms;

/// <summary>
/// PopUpButtonGroup's other half: a menu item and a toolbar button, each dropping the pop-up
/// control down under itself.
/// </summary>
partial class PopUpButtonGroup
{
    private readonly PopUpMenuItem menuButton = new PopUpMenuItem();
    private readonly PopUpToolStripButton toolStripButton = new PopUpToolStripButton();

    public ToolStripMenuItem MenuButton
    {
        get { return menuButton; }
    }

    public ToolStripDropDownButton ToolStripButton
    {
        get { return toolStripButton; }
    }

    private static ToolStripDropDown CreateDropDown(Control control)
    {
        ToolStripDropDown dropDown = new ToolStripDropDown();
        dropDown.Padding = Padding.Empty;
        dropDown.Items.Add(new ControlHostItem(control) { AutoSize = false, Size = control.Size });
        return dropDown;
    }

    private class PopUpMenuItem : ToolStripMenuItem
    {
        public void SetPopUpControl(Control control)
        {
            DropDown = CreateDropDown(control);
        }
    }

    private class PopUpToolStripButton : ToolStripDropDownButton
    {
        public void SetPopUpControl(Control control)
        {
            DropDown = CreateDropDown(control);
        }
    }
}
