using System;
using System.Windows.Forms;
using Velbebex.Common.Dal;
using Velbebex.GarraRio;
using Velbebex.GarraRio.Gui;

/// <summary>
/// The main window's capture side: the document area shows the active capture window, and the
/// device's window opens once the main window is up (the user picks the unit when the search finds
/// several, the demo among them). Its bar connects another unit and starts and stops the capture.
/// </summary>
internal partial class DropHostForm : IDeviceEnumerationDialog
{
    private CaptureWindowGui captureWindowGui;
    private ScopePropertiesController scopeProperties;
    private ViewportToolbarUpdater toolbarUpdater;
    private ToolbarPresenter toolbarPresenter;
    private ToolStripButton connectDeviceButton;
    private ToolStripButton startStopButton;
    private readonly DeviceSelectionRecord deviceRecord = new DeviceSelectionRecord();
    /// <summary> The window of the unit opened, and its toolbar </summary>
    private CaptureWindow deviceWindow;
    private ToolStrip deviceBar;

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
        OpenDeviceWindow(false);
        base.OnShown(e);
    }

    /// <summary>
    /// The main window's own bar: Connect Device and the capture's Start/Stop.
    /// </summary>
    private ToolStrip CreateCaptureBar()
    {
        connectDeviceButton = new ToolStripButton("Connect Device", null, delegate { OpenDeviceDialog(); });
        connectDeviceButton.Name = "ConnectDevice";
        startStopButton = new ToolStripButton("Start", null, delegate
        {
            InterfaceManager.q(!InterfaceManager.a().Started);
            ShowStarted(InterfaceManager.a().Started);
        });
        startStopButton.Name = "StartStop";
        EnableCapture(false);
        ToolStrip captureBar = new ToolStrip();
        captureBar.Items.Add(connectDeviceButton);
        captureBar.Items.Add(startStopButton);
        return captureBar;
    }

    public void EnableCapture(bool enabled)
    {
        startStopButton.Enabled = enabled;
    }

    /// <summary>
    /// The Start/Stop button shows the capture's state; a capture that starts again makes Load
    /// Defaults (which stops it) usable again.
    /// </summary>
    public void ShowStarted(bool isStarted)
    {
        if (startStopButton.Checked == isStarted)
        {
            return;
        }
        startStopButton.Checked = isStarted;
        startStopButton.Text = isStarted ? "Stop" : "Start";
        if (isStarted && toolbarPresenter != null)
        {
            toolbarPresenter.SetLoadDefaultsEnabled(true);
        }
    }

    public void EnableCaptureWindowGuiItems(bool enabled)
    {
        documentArea.Enabled = enabled;
    }

    public void DisableConnectDeviceButton()
    {
        connectDeviceButton.Enabled = false;
    }

    public void EnableConnectDeviceButton()
    {
        connectDeviceButton.Enabled = true;
    }

    /// <summary> Lets the user pick the unit to use; OK opens it in place of the unit opened before </summary>
    public void OpenDeviceDialog()
    {
        OpenDeviceWindow(true);
    }

    /// <summary>
    /// The picker that DeviceSelectionManager.SelectDevice asks when the search found several units
    /// (or the user asked for it): the unit picked becomes the one that opens.
    /// </summary>
    public DialogResult ShowDeviceEnumerationDialog(SeriesManager enumControl)
    {
        using (ConnectDeviceDialog dialog = new ConnectDeviceDialog(deviceRecord))
        {
            dialog.ShowDialog(this);
            return dialog.ApplySelection(enumControl);
        }
    }

    /// <summary>
    /// Searches for units (the demo too, where demo mode is allowed) and opens the one selected. The
    /// unit opened before is released by the selection, so its window stops first and closes once
    /// another unit opens; with none chosen it goes on as it was.
    /// </summary>
    private void OpenDeviceWindow(bool showDialog)
    {
        CaptureWindow previous = deviceWindow;
        bool wasStarted = previous != null && previous.Started;
        if (previous != null)
        {
            previous.Stop();
        }
        DisableConnectDeviceButton();
        DeviceManager.Instance.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        DeviceConnection connection = DeviceManager.Instance.SelectDevice(this, showDialog, false, null);
        EnableConnectDeviceButton();
        if (connection == null)
        {
            if (wasStarted)
            {
                previous.Start();
            }
            return;
        }
        IDeviceModel model = connection.Open().CreateModel(false);
        CaptureWindow window = new CaptureWindow(model, CaptureWindowType.Scope, captureWindowGui.Presenter, InterfaceManager, fileDropHandler, this);
        deviceWindow = window;
        InterfaceManager.Add(window);
        window.AddViewType(ViewType.ScopeView);
        // The notes given on the command line (/n) show in the window's notes panel.
        if (NotesCommand.Notes != null)
            window.ShowNotes(NotesCommand.Notes);
        window.Start();
        ShowStarted(window.Started);
        if (previous != null)
        {
            InterfaceManager.Remove(previous);
            previous.Dispose();
            documentArea.Controls.Remove(deviceBar);
            deviceBar.Dispose();
        }
        AddDeviceToolbar(model);
    }

    /// <summary>
    /// The device's own controls: the signal generator's pop-up, the digital I/O lines and the LED.
    /// </summary>
    private void AddDeviceToolbar(IDeviceModel model)
    {
        deviceBar = new ToolStrip();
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
        toolbarPresenter = new ToolbarPresenter(InterfaceManager, modes);
        toolbarSet.a(toolbarPresenter.GetWindowModeController());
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
        scopeProperties.SetPortView(captureWindowGui.PortsBox);
    }

    /// <summary> Shows a document window in the document area </summary>
    internal void ShowDocument(IDocumentWindow window)
    {
        captureWindowGui.Presenter.SetCaptureWindow(window);
        scopeProperties.DocumentChanged();
        toolbarUpdater.ApplyViewportState(window);
        window.ViewportChildChanged += toolbarUpdater.ApplyViewportState;
        EnableCapture(window.HasDevice);
        window.Saved += OnWindowSaved;
    }
}
