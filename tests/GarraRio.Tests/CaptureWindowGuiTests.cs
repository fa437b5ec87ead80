using System;
using System.Windows.Forms;
using Xunit;

public class CaptureWindowGuiTests
{
    [Fact]
    public void NotesPanelReportsAWindowStateChangeOnceAndOnlyWhenItDiffers()
    {
        using (Panel host = new Panel())
        {
            NotesControl notes = new NotesControl();
            host.Controls.Add(notes);
            int changes = 0;
            notes.WindowStateChanged += delegate { changes++; };

            notes.WindowState = FormWindowState.Minimized;
            notes.WindowState = FormWindowState.Minimized;

            Assert.Equal(1, changes);
            Assert.Equal(FormWindowState.Minimized, notes.WindowState);
        }
    }

    [Fact]
    public void PopUpGroupHandsItsButtonsThePopUpFourPixelsTaller()
    {
        PopUpControl popUp = new PopUpControl();
        popUp.Size = new System.Drawing.Size(200, 100);
        PopUpButtonGroup group = new PopUpButtonGroup(popUp);

        ToolStripControlHost host = (ToolStripControlHost)group.ToolStripButton.DropDown.Items[0];
        Assert.Same(popUp, host.Control);
        Assert.Equal(104, popUp.Height);
        Assert.Same(popUp, ((ToolStripControlHost)group.MenuButton.DropDown.Items[0]).Control);
    }

    private class PopUpControl : UserControl, IPopUpHost
    {
    }
}
