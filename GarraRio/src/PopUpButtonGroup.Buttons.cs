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

    /// <summary>
    /// The drop-down made here goes with its button: Mono disposes no drop-down that it was given,
    /// and its finalizer then touches the display off the UI thread as the program ends.
    /// </summary>
    private static void DisposeDropDown(ToolStripDropDownItem button, bool disposing)
    {
        if (disposing && button.HasDropDownItems)
        {
            button.DropDown.Dispose();
        }
    }

    private class PopUpMenuItem : ToolStripMenuItem
    {
        public void SetPopUpControl(Control control)
        {
            DropDown = CreateDropDown(control);
        }

        protected override void Dispose(bool disposing)
        {
            DisposeDropDown(this, disposing);
            base.Dispose(disposing);
        }
    }

    private class PopUpToolStripButton : ToolStripDropDownButton
    {
        public void SetPopUpControl(Control control)
        {
            DropDown = CreateDropDown(control);
        }

        protected override void Dispose(bool disposing)
        {
            DisposeDropDown(this, disposing);
            base.Dispose(disposing);
        }
    }
}
