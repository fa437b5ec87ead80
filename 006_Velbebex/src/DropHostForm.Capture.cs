using System;
using System.Windows.Forms;
using Velbebex.Common.Dal;
using Velbebex.GarraRio;
using Velbebex.GarraRio.Gui;

/// <summary>
/// The main window's capture side: the document area shows the active capture window, and the
/// device's window (the demo device when no unit is found) opens once the main window is up.
/// </summary>
internal partial class DropHostForm
{
    private CaptureWindowGui captureWindowGui;

    protected override void OnShown(EventArgs e)
    {
        captureWindowGui = new CaptureWindowGui();
        captureWindowGui.Dock = DockStyle.Fill;
        documentArea.Controls.Add(captureWindowGui);
        OpenDeviceWindow();
        base.OnShown(e);
    }

    private void OpenDeviceWindow()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        DeviceConnection connection = manager.SelectDevice(null, false, false, null);
        if (connection == null)
        {
            return;
        }
        CaptureWindow window = new CaptureWindow(connection.Open().CreateModel(false), CaptureWindowType.Scope, captureWindowGui.Presenter, InterfaceManager, fileDropHandler, this);
        InterfaceManager.Add(window);
        window.AddViewType(ViewType.ScopeView);
        window.Start();
    }

    /// <summary> Shows a document window in the document area </summary>
    internal void ShowDocument(IDocumentWindow window)
    {
        captureWindowGui.Presenter.SetCaptureWindow(window);
    }
}
