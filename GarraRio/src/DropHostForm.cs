using System;
using System.Drawing;
using System.Windows.Forms;
using Velbebex.GarraRio.Properties;

/// <summary>
/// The main window: the menu, the document area that holds the capture windows, and the status bar.
/// </summary>
internal partial class DropHostForm : Form, IApplicationWindow
{
    private readonly MenuStrip menu;
    private readonly ToolStripMenuItem exitItem;
    private readonly Panel documentArea;
    private readonly StatusStrip statusBar;
    private readonly ToolStripStatusLabel statusLabel;
    private readonly Interactor interactor;
    private readonly FileDropHandler fileDropHandler;
    private readonly ProbeLightManager probeLights;
    /// <summary> Checks for updates once the window is up, when a check is due </summary>
    private readonly System.Windows.Forms.Timer autoUpdateTimer;
    /// <summary> Counts BlockReconnect down, one tick a second </summary>
    private readonly System.Windows.Forms.Timer reconnectTimer;
    /// <summary> Shows whether the active window captures, which a single trigger also ends </summary>
    private readonly System.Windows.Forms.Timer startedTimer;
    private bool reconnectPending;
    private NotifyIcon trayIcon;

    public DropHostForm()
    {
        // The probe library's probes are offered in the channels' probe boxes from the start.
        if (System.IO.File.Exists(CustomProbesDialog.LibraryPath))
        {
            ProbeRegistry.Instance.LoadLibrary(CustomProbesDialog.LibraryPath);
        }
        menu = new MenuStrip();
        ToolStripMenuItem fileMenu = new ToolStripMenuItem("&File");
        exitItem = new ToolStripMenuItem("E&xit", null, delegate { Close(); });
        exitItem.Name = "Exit";
        ToolStripMenuItem preferencesItem = new ToolStripMenuItem("&Preferences...", null, delegate { new PreferencesDialog().ShowDialog(this); });
        preferencesItem.Name = "Preferences";
        AddFileCommands(fileMenu);
        fileMenu.DropDownItems.Add(preferencesItem);
        fileMenu.DropDownItems.Add(exitItem);
        menu.Items.Add(fileMenu);
        menu.Items.Add(CreateViewMenu());
        ToolStripMenuItem helpMenu = new ToolStripMenuItem("&Help");
        ToolStripMenuItem updatesItem = new ToolStripMenuItem("Check for &updates", null, delegate { ReleaseNotesForm.CheckForUpdates(this, false); });
        updatesItem.Name = "CheckForUpdates";
        ToolStripMenuItem aboutItem = new ToolStripMenuItem(string.Format(AppConfig.GetString("About"), AppInfo2.GetApplicationBrandName()), null, delegate { new AboutDialog().ShowDialog(this); });
        aboutItem.Name = "About";
        helpMenu.DropDownItems.Add(updatesItem);
        helpMenu.DropDownItems.Add(aboutItem);
        menu.Items.Add(helpMenu);
        AddAnalysisMenu();
        if (AutomotiveModeSettings.IsAutomotiveMode)
        {
            AddAutomotiveMenus();
        }

        documentArea = new Panel();
        documentArea.Dock = DockStyle.Fill;
        documentArea.BackColor = SystemColors.AppWorkspace;

        statusBar = new StatusStrip();
        statusLabel = new ToolStripStatusLabel();
        statusBar.Items.Add(statusLabel);

        Controls.Add(documentArea);
        Controls.Add(statusBar);
        Controls.Add(CreateCaptureBar());
        Controls.Add(menu);
        MainMenuStrip = menu;
        Icon = Resources.VelbebexIcon;
        Size = new Size(1024, 768);
        SetTitle(null);

        probeLights = new ProbeLightManager();
        autoUpdateTimer = new System.Windows.Forms.Timer();
        autoUpdateTimer.Interval = 2000;
        autoUpdateTimer.Tick += OnAutoUpdateTick;
        reconnectTimer = new System.Windows.Forms.Timer();
        reconnectTimer.Interval = 1000;
        reconnectTimer.Tick += OnReconnectTick;
        startedTimer = new System.Windows.Forms.Timer();
        startedTimer.Interval = 250;
        startedTimer.Tick += delegate { ShowStarted(!InterfaceManager.a().IsNull && InterfaceManager.a().Started); };
        Disposed += delegate { startedTimer.Dispose(); };

        fileDropHandler = new FileDropHandler(OpenFile, this);
        AllowDrop = true;
        DragEnter += delegate(object sender, DragEventArgs e) { fileDropHandler.UpdateDragEffect(e); };
        DragOver += delegate(object sender, DragEventArgs e) { fileDropHandler.UpdateDragEffect(e); };
        DragDrop += delegate(object sender, DragEventArgs e) { fileDropHandler.HandleDragDrop(e); };

        interactor = new Interactor("MainWindow");
        interactor.AddAction(exitItem.Name, exitItem.PerformClick);
        interactor.AddAction(preferencesItem.Name, preferencesItem.PerformClick);
        interactor.AddAction(updatesItem.Name, updatesItem.PerformClick);
        interactor.AddAction(aboutItem.Name, aboutItem.PerformClick);
        interactor.AddAction(connectDeviceButton.Name, connectDeviceButton.PerformClick);
        interactor.AddAction(startStopButton.Name, startStopButton.PerformClick);
        foreach (ToolStripMenuItem item in commandItems)
        {
            interactor.AddAction(item.Name, item.PerformClick);
        }
        interactor.AddInput("Title", SetTitle);
        interactor.AddOutput("Title", () => Text);
    }

    /// <summary>
    /// Seconds during which a lost device is not reconnected, set by dialogs that keep the device
    /// busy.
    /// </summary>
    public int BlockReconnect { get; set; }

    /// <summary> The probe lights of the devices opened in this window </summary>
    internal ProbeLightManager ProbeLights
    {
        get { return probeLights; }
    }

    public FileDropHandler GetFileDragDropHandler()
    {
        return fileDropHandler;
    }

    /// <summary>
    /// A lost device asks to be reconnected; while reconnecting is blocked the request waits for
    /// DoReconnect or the end of the blocked seconds.
    /// </summary>
    internal void RequestReconnect()
    {
        if (BlockReconnect > 0)
        {
            reconnectPending = true;
        }
        else
        {
            ReconnectDevices();
        }
    }

    /// <summary> Ends the block and reconnects a device that was lost meanwhile </summary>
    public void DoReconnect()
    {
        BlockReconnect = 0;
        if (reconnectPending)
        {
            reconnectPending = false;
            ReconnectDevices();
        }
    }

    public void StopAutoUpdateTimer()
    {
        autoUpdateTimer.Stop();
    }

    partial void ReconnectDevices();

    partial void AddAnalysisMenu();

    partial void OpenDocument(string fileName);

    private void OpenFile(string fileName)
    {
        OpenDocument(fileName);
    }

    private void OnAutoUpdateTick(object sender, EventArgs e)
    {
        StopAutoUpdateTimer();
        if (UpdateChecker.Instance.CheckDue)
        {
            ReleaseNotesForm.CheckForUpdates(this, UpdateChecker.Instance.UpdatesSilent);
        }
    }

    private void OnReconnectTick(object sender, EventArgs e)
    {
        if (BlockReconnect > 0 && --BlockReconnect == 0)
        {
            DoReconnect();
        }
    }

    /// <summary>
    /// Shows the brand name, followed by the title when there is one.
    /// </summary>
    public void SetTitle(string title)
    {
        string brand = AppInfo2.GetApplicationBrandName();
        Text = string.IsNullOrEmpty(title) ? brand : brand + " - " + title;
    }

    public DialogResult ShowDialog(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
        return CustomMessageBox.Show(this, text, caption, buttons, icon);
    }

    /// <summary> The program's icon in the notification area </summary>
    public bool ShowInSystemTray
    {
        get { return trayIcon != null && trayIcon.Visible; }
        set
        {
            if (trayIcon == null)
            {
                trayIcon = new NotifyIcon();
                trayIcon.Icon = Icon;
                trayIcon.Text = AppInfo2.GetApplicationBrandName();
            }
            trayIcon.Visible = value;
        }
    }

    public void SetCustomPosition(Rectangle bounds)
    {
        StartPosition = FormStartPosition.Manual;
        Bounds = bounds;
    }

    /// <summary> Closes the dialogs this window owns </summary>
    public void CloseAllDialogs()
    {
        foreach (Form dialog in OwnedForms)
        {
            dialog.Close();
        }
    }

    /// <summary>
    /// Registers the window's actionable controls with the automation, its own and those of the
    /// views in it.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        InteractionRegistry.Instance.Register(interactor, interactor.Id);
        RegisterInteractions(this);
        autoUpdateTimer.Start();
        reconnectTimer.Start();
        startedTimer.Start();
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        InteractionRegistry.Instance.RemoveByPrefix(interactor.Id);
        autoUpdateTimer.Dispose();
        reconnectTimer.Dispose();
        if (trayIcon != null)
        {
            trayIcon.Dispose();
        }
        base.OnFormClosed(e);
    }

    private static void RegisterInteractions(Control parent)
    {
        foreach (Control control in parent.Controls)
        {
            IInteraction interaction = control as IInteraction;
            if (interaction != null && !string.IsNullOrEmpty(interaction.Id))
            {
                InteractionRegistry.Instance.Register(interaction, interaction.Id);
            }
            RegisterInteractions(control);
        }
    }
}
