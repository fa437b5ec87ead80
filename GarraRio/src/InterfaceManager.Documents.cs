using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Velbebex.Common.Dal;

/// <summary>
/// The hub's document half: the open windows, the active one and their captures.
/// </summary>
internal partial class InterfaceManager
{
    /// <summary> The active window; IsNull while no window is open </summary>
    private readonly CaptureWindowProxy activeWindow = new CaptureWindowProxy();
    private readonly List<IDocumentWindow> windows = new List<IDocumentWindow>();

    /// <summary> The active window, never null </summary>
    public IDocumentWindow a()
    {
        return activeWindow;
    }

    /// <summary> The active window, or null when none is open </summary>
    public IDocumentWindow ActiveWindow
    {
        get { return activeWindow.GetWrapped; }
    }

    public IDocumentWindow Instance()
    {
        return ActiveWindow;
    }

    public IDocumentWindow GetActiveDocument()
    {
        return ActiveWindow;
    }

    /// <summary> The window whose views are selected </summary>
    public IDocumentWindow Selection
    {
        get { return ActiveWindow; }
    }

    /// <summary> Adds an opened window and makes it the active one </summary>
    public void Add(IDocumentWindow window)
    {
        windows.Add(window);
        window.CaptureReconnect += OnCaptureReconnect;
        activeWindow.SetWrapped(window);
        if (mainWindow != null)
        {
            mainWindow.ShowDocument(window);
            window.ViewportChildChanged += mainWindow.OnViewportChildChanged;
            mainWindow.OnViewportChildChanged(window);
        }
    }

    /// <summary> Forgets a window that closes </summary>
    public void Remove(IDocumentWindow window)
    {
        windows.Remove(window);
        window.CaptureReconnect -= OnCaptureReconnect;
    }

    /// <summary> Switches the active window to another mode </summary>
    public void SetWindowType(Velbebex.GarraRio.Gui.CaptureWindowType windowType)
    {
        CaptureWindow window = ActiveWindow as CaptureWindow;
        if (window != null)
        {
            window.SetWindowType(windowType);
        }
    }

    /// <summary> Zooms and scales every view of the active window back to full </summary>
    public void ResetView()
    {
        IDocumentWindow window = ActiveWindow;
        if (window != null)
        {
            window.ZoomFull(true);
            window.ScaleFull(true);
        }
    }

    partial void SetCapture(bool running)
    {
        CaptureWindow window = ActiveWindow as CaptureWindow;
        if (window == null)
        {
            return;
        }
        if (running)
        {
            window.Start();
        }
        else
        {
            window.Stop();
        }
    }

    /// <summary> Loads a data file into new windows, named in the main window's title as a saved one is; loaded tells whether it worked </summary>
    partial void LoadFile(string fileName, ref bool loaded)
    {
        using (FileLoader loader = new FileLoader())
        {
            try
            {
                loaded = loader.Open(fileName);
                foreach (IDocumentWindow window in loader.ChannelValues)
                {
                    Add(window);
                }
                if (loaded && loader.ChannelValues.Count == 0)
                {
                    OpenFileWindow(loader.Captures);
                }
                if (loaded && mainWindow != null)
                {
                    mainWindow.SetTitle(Path.GetFileName(fileName));
                }
            }
            catch (IOException e)
            {
                Log.Write(TraceLevel.Warning, "Could not load " + fileName, e);
                if (mainWindow != null)
                {
                    mainWindow.ShowDialog(e.Message, mainWindow.Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.None);
                }
            }
        }
    }

    /// <summary> A window lost its device: the main window reconnects it unless that is blocked </summary>
    private void OnCaptureReconnect(bool lost)
    {
        if (lost && mainWindow != null)
        {
            UiInvoker.BeginOnUiThread(new System.Windows.Forms.MethodInvoker(mainWindow.RequestReconnect), null);
        }
    }

    /// <summary> Reconnects the devices of the open windows </summary>
    public void Reconnect()
    {
        foreach (IDocumentWindow window in windows)
        {
            CaptureWindow captureWindow = window as CaptureWindow;
            if (captureWindow != null)
            {
                captureWindow.Reconnect();
            }
        }
    }

    /// <summary>
    /// A scope window (not started) that shows a data file's captures; the file holds samples and
    /// their intervals only, so the window takes a demo unit's other settings. Only the demo series
    /// is searched: a search of every series found an attached unit too, and the choice between
    /// them asked for a dialog there is none of.
    /// </summary>
    private void OpenFileWindow(IList<CaptureData> captures)
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.Finder.BeginSearch(null, DeviceSeries.Demo, new List<DeviceSeries> { DeviceSeries.Demo });
        IDeviceModel model = manager.SelectDevice(null, false, true, null).Open().CreateModel(false);
        CaptureWindowGui gui = mainWindow != null ? null : new CaptureWindowGui();
        PropertiesPanelHost panel = gui == null ? mainWindow.PropertiesPanel : gui.Presenter;
        CaptureWindow window = new CaptureWindow(model, Velbebex.GarraRio.Gui.CaptureWindowType.Scope, panel, this, mainWindow != null ? mainWindow.FileDropHandler : null, mainWindow != null ? (IProgressDisplay)mainWindow : new ConsoleProgressDisplay());
        window.AddViewType(Velbebex.GarraRio.ViewType.ScopeView);
        Add(window);
        if (gui != null)
        {
            // Without a main window the window is laid out at the size of an exported image, before
            // the captures come (a resize while they are drawn on another thread crashes cairo).
            gui.Size = new System.Drawing.Size(800, 600);
            gui.Presenter.SetCaptureWindow(window);
        }
        window.Load(captures);
    }
}
