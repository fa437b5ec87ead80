/*
 * Checks single pieces of the capture window's GUI on their own: a trigger mode picked on the
 * toolbar reaching the device model, notes-panel state events, pop-up button sizing, zoom toolbar
 * buttons, reading ints from a record stream, and notes passed on the command line. Each test
 * builds only the objects it needs. RecordingZoom records the calls it receives, and PopUpControl
 * is an empty host.
 */
using System;
using System.Windows.Forms;
using Velbebex.Common.Dal;
using Xunit;

[Collection("GARRARIO_SCOPE")]
public class CaptureWindowGuiTests
{
    [Fact]
    public void AModePickedOnTheToolbarTriggerReachesTheDevice()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        // Opens the demo unit the same way the capture tests do.
        CaptureWindow2 window = new CaptureWindow2(manager.SelectDevice(null, false, false, null).Open().CreateModel(false), Velbebex.GarraRio.Gui.CaptureWindowType.Scope);
        window.AttachComponents();
        ToolbarSet toolbarSet = new ToolbarSet();
        TriggerController2.TriggerData trigger = new TriggerController2.TriggerData();
        new TriggerPresenterBuilder().BuildPresenter(toolbarSet, trigger, new InterfaceManager(null));
        toolbarSet.a(window);
        toolbarSet.a(typeof(TriggerControl));
        toolbarSet.b();

        // Choosing Single in the combo box must flow through the presenter into the window's
        // trigger configuration.
        trigger.Mode.SelectedIndex = trigger.Mode.Items.IndexOf(TriggerMode.Single);

        Assert.Equal(TriggerMode.Single, window.a().TriggerConfig.CurrentMode);
        // In Single mode the trigger-source control stays usable.
        Assert.True(trigger.Source.Enabled);
    }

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
            // A second assignment of the same state raises no event, so the count stays at 1.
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
        // The group sets the pop-up 4 px taller than the 100 px it was given.
        Assert.Equal(104, popUp.Height);
        // The menu button's drop-down hosts the same control, not a copy.
        Assert.Same(popUp, ((ToolStripControlHost)group.MenuButton.DropDown.Items[0]).Control);
    }

    [Fact]
    public void ZoomToolButtonsReachTheirZoomControllerCalls()
    {
        RecordingZoom zoom = new RecordingZoom();
        ToolbarItemsHost host = new ToolbarItemsHost(zoom);
        // Toolbar items are fixed by position: index 5 is Zoom out.
        ToolStripItem zoomOut = host.Strip.Items[5];
        Assert.Equal("Zoom out", zoomOut.Text);

        // The zoom tools must be enabled before clicks reach the controller.
        host.SetToolsEnabled(true);
        zoomOut.PerformClick();
        host.Strip.Items[6].PerformClick();

        // Zoom out calls e and item 6 calls d, in that order.
        Assert.Equal("ed", zoom.Calls);
    }

    [Fact]
    public void RecordReaderReadsSuccessiveIntsAndZeroPastTheEnd()
    {
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
        writer.Write(7);
        writer.Write(-3);
        stream.Position = 0;
        // The reader is given the current file-format version.
        RecordReader reader = new RecordReader(stream, new FileFormatVersion(FileFormatVersion.Current));

        Assert.Equal(7, reader.ReadInt());
        Assert.Equal(-3, reader.ReadInt());
        // The stream holds only 8 bytes, so a third read past the end returns 0 instead of
        // throwing.
        Assert.Equal(0, reader.ReadInt());
    }

    [Fact]
    public void TheCommandLinesNotesShowInTheNotesPanel()
    {
        // The words after /n become the notes, joined by a space.
        new CommandRouter().Dispatch(new[] { "/n", "crank", "sensor" });
        using (CaptureWindowGui gui = new CaptureWindowGui())
        {
            gui.Presenter.ShowNotes(NotesCommand.Notes);
            Assert.Equal("crank sensor", gui.Notes);
            // The notes pane is the split container's second panel, and showing notes must
            // uncollapse it.
            Assert.False(((SplitContainer)gui.Controls[0].Controls[1]).Panel2Collapsed);
        }
    }

    private class RecordingZoom : IZoomController
    {
        /// <summary>
        /// One letter is appended per call, so the string shows both which calls arrived and their
        /// order.
        /// </summary>
        public string Calls = "";
        public void a() { Calls += "a"; }
        public void b() { Calls += "b"; }
        public void c() { Calls += "c"; }
        public void d() { Calls += "d"; }
        public void e() { Calls += "e"; }
        public void f() { Calls += "f"; }
        public void g() { Calls += "g"; }
    }

    private class PopUpControl : UserControl, IPopUpHost
    {
    }
}
