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
    private ScopePropertiesController scopeProperties;
    private ViewportToolbarUpdater toolbarUpdater;

    internal PropertiesPanelHost PropertiesPanel
    {
        get { return captureWindowGui.Presenter; }
    }

    internal FileDropHandler FileDropHandler
    {
        get { return fileDropHandler; }
    }

    protected override void OnShown(EventArgs e)
    {
        captureWindowGui = new CaptureWindowGui();
        captureWindowGui.Dock = DockStyle.Fill;
        documentArea.Controls.Add(captureWindowGui);
        AddToolbar();
        OpenDeviceWindow();
        base.OnShown(e);
    }

    private void OpenDeviceWindow()
    {
        // A unit found is opened, else the demo: with both found, SelectDevice would ask a picker dialog that nothing supplies.
        DeviceConnection connection = SelectDevice(false) ?? SelectDevice(true);
        if (connection == null)
        {
            return;
        }
        IDeviceModel model = connection.Open().CreateModel(false);
        CaptureWindow window = new CaptureWindow(model, CaptureWindowType.Scope, captureWindowGui.Presenter, InterfaceManager, fileDropHandler, this);
        InterfaceManager.Add(window);
        window.AddViewType(ViewType.ScopeView);
        // The notes given on the command line (/n) show in the window's notes panel.
        if (NotesCommand.Notes != null)
            window.ShowNotes(NotesCommand.Notes);
        window.Start();
        AddDeviceToolbar(model);
    }

    private static DeviceConnection SelectDevice(bool demo)
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], demo);
        return manager.SelectDevice(null, false, false, null);
    }

    /// <summary>
    /// The device's own controls: the signal generator's pop-up, the digital I/O lines and the LED.
    /// </summary>
    private void AddDeviceToolbar(IDeviceModel model)
    {
        ToolStrip deviceBar = new ToolStrip();
        SiggenPanel siggenPanel = new SiggenPanel();
        PopUpButtonGroup siggen = new PopUpButtonGroup(siggenPanel);
        siggen.ToolStripButton.Text = "Signal Generator";
        new SiggenPresenter(new SiggenHost(model, 0), this, siggen).SetModel(siggenPanel.State);
        deviceBar.Items.Add(siggen.ToolStripButton);
        if (model.DigitalIoConfigs != null && model.DigitalIoConfigs.Count > 0)
            deviceBar.Items.Add(new DigitalIoPopupView(model, "Digital I/O").Button);
        if (model.LedConfig is LedConfig led)
            deviceBar.Items.Add(new RgbLedBinding(led, "LED").Button);
        documentArea.Controls.Add(deviceBar);
    }

    /// <summary>
    /// The toolbar over the capture window: the mode buttons, the capture and channel settings, the trigger, the buffer navigator and the zoom tools,
    /// whose tools follow the active window through the toolbar set.
    /// </summary>
    private void AddToolbar()
    {
        ToolbarSet toolbarSet = new ToolbarSet();
        ToolbarPresenter.ControlSet modes = new ToolbarPresenter.ControlSet(InterfaceManager);
        toolbarSet.a(new ToolbarPresenter(InterfaceManager, modes).GetWindowModeController());
        MenuController buffers = new MenuController(InterfaceManager);
        toolbarSet.a(buffers.GetBuffer());
        TriggerController2.TriggerData trigger = new TriggerController2.TriggerData();
        new TriggerPresenterBuilder().BuildPresenter(toolbarSet, trigger, InterfaceManager);
        ToolStrip triggerBar = new ToolStrip();
        foreach (ToolStripItem item in trigger.Items)
        {
            // Keeps the numbers' widths: Mono sizes a hosted NumericUpDown down to its buttons.
            if (item is ToolStripControlHost host)
                host.Control.MinimumSize = new System.Drawing.Size(host.Control.Width, 0);
        }
        triggerBar.Items.AddRange(trigger.Items);
        // The capture's samples and timebase, and each channel's settings, over the document window.
        ToolStrip setupBar = new ToolStrip();
        toolbarSet.a(new CaptureSetupTools(setupBar));
        toolbarSet.a(new ChannelTools(setupBar));
        ToolStrip modeBar = new ToolStrip();
        modeBar.Items.AddRange(modes.Items);
        ZoomTools zoomTools = new ZoomTools(ViewportFactory.SharedMouseController);
        toolbarSet.a(zoomTools);
        documentArea.Controls.Add(zoomTools.Host.Strip);
        documentArea.Controls.Add(buffers.Strip);
        documentArea.Controls.Add(triggerBar);
        documentArea.Controls.Add(setupBar);
        documentArea.Controls.Add(modeBar);
        toolbarUpdater = new ViewportToolbarUpdater(toolbarSet);
        scopeProperties = new ScopePropertiesController(InterfaceManager);
        scopeProperties.SetView(captureWindowGui.ScopeBox);
    }

    /// <summary> Shows a document window in the document area </summary>
    internal void ShowDocument(IDocumentWindow window)
    {
        captureWindowGui.Presenter.SetCaptureWindow(window);
        scopeProperties.DocumentChanged();
        toolbarUpdater.ApplyViewportState(window);
        window.ViewportChildChanged += toolbarUpdater.ApplyViewportState;
    }
}
