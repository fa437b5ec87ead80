/*
 * Keeps one pop-up control and applies it, along with the enabled and visible state, to a menu
 * button and a tool-strip button, either of which may be null. Each time the pop-up is set,
 * through a constructor or SetPopUp, AttachPopUp resizes it and hands it to each button that
 * exists. The IsAny methods return true as soon as one existing button is enabled or visible.
 */
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Groups the buttons that show a pop-up control.
/// </summary>
partial class PopUpButtonGroup
{
    private IPopUpHost popUp;

    public PopUpButtonGroup()
        : this(null)
    {
    }

    public PopUpButtonGroup(IPopUpHost PopUp)
    {
        popUp = PopUp;
        AttachPopUp();
    }

    /// <summary>
    /// Sizes the pop-up control and hands it to the buttons.
    /// </summary>
    private void AttachPopUp()
    {
        // A null pop-up, as from the parameterless constructor, is stored but not attached, so the
        // buttons keep whatever pop-up they already had.
        if (popUp == null)
            return;

        // The pop-up host must be a Control; any other IPopUpHost throws InvalidCastException
        // here.
        Control control = (Control)popUp;
        // Adds 4 pixels of height, so a 200 by 100 control is given the size 200 by 104.
        Size size = new Size(control.Size.Width, control.Size.Height + 4);
        control.Dock = DockStyle.Fill;
        control.Size = size;

        if (menuButton != null)
            menuButton.SetPopUpControl(control);
        if (toolStripButton != null)
            toolStripButton.SetPopUpControl(control);
    }

    public IPopUpHost GetPopUp()
    {
        return popUp;
    }

    public void SetPopUp(IPopUpHost value)
    {
        popUp = value;
        AttachPopUp();
    }

    public bool IsAnyEnabled()
    {
        return (menuButton != null && menuButton.Enabled) || (toolStripButton != null && toolStripButton.Enabled);
    }

    public void SetEnabled(bool enabled)
    {
        if (menuButton != null)
            menuButton.Enabled = enabled;
        if (toolStripButton != null)
            toolStripButton.Enabled = enabled;
    }

    public bool IsAnyVisible()
    {
        return (menuButton != null && menuButton.Visible) || (toolStripButton != null && toolStripButton.Visible);
    }

    public void SetVisible(bool visible)
    {
        if (menuButton != null)
            menuButton.Visible = visible;
        if (toolStripButton != null)
            toolStripButton.Visible = visible;
    }
}
