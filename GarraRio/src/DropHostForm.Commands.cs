using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Velbebex.GarraRio;
using Velbebex.GarraRio.Properties;

/// <summary>
/// The main window's commands on the active document window: the File menu's open, save and print
/// items (through FileDialogService's dialogs and the writers and loaders the command line and the
/// alarms use), and the View menu's notes, properties, zoom and scale full and add view.
/// </summary>
internal partial class DropHostForm
{
    /// <summary> The items that automation reaches through the window's Interactor </summary>
    private readonly List<ToolStripMenuItem> commandItems = new List<ToolStripMenuItem>();
    /// <summary> The items acting on the active window, enabled while one is open </summary>
    private readonly List<ToolStripMenuItem> documentItems = new List<ToolStripMenuItem>();
    private readonly Dictionary<ViewType, ToolStripMenuItem> addViewItems = new Dictionary<ViewType, ToolStripMenuItem>();
    private ToolStripMenuItem saveTraceItem;

    private void AddFileCommands(ToolStripMenuItem fileMenu)
    {
        fileMenu.DropDownItems.Add(Command("Open", "&Open...", false, delegate
        {
            Open(FileDialogService.CreateFilteredOpenDialog("Data files (*.psdata;*.psd)|*.psdata;*.psd|All files (*.*)|*.*", "psdata"));
        }));
        fileMenu.DropDownItems.Add(Command("OpenSettings", "Open Se&ttings...", false, delegate { Open(FileDialogService.CreateSettingsOpenDialog()); }));
        fileMenu.DropDownItems.Add(Command("SaveAs", "Save &As...", true, delegate { SaveAs(FileDialogService.CreateScopeSaveDialog(), SavePreference.AllBuffers); }));
        fileMenu.DropDownItems.Add(Command("SaveData", "Save &Data...", true, delegate { SaveAs(FileDialogService.CreateDataSaveDialog(), SavePreference.CurrentBuffer); }));
        fileMenu.DropDownItems.Add(Command("SavePicture", "Save P&icture...", true, delegate { SaveAs(FileDialogService.CreateImageSaveDialog(), SavePreference.CurrentBuffer); }));
        fileMenu.DropDownItems.Add(Command("SaveSettings", "Save &Settings...", true, delegate { SaveAs(FileDialogService.CreateSettingsSaveDialog(), SavePreference.CurrentBuffer); }));
        saveTraceItem = Command("SaveTrace", "Save T&race...", false, delegate
        {
            FileDialogService dialog = FileDialogService.CreateTraceSaveDialog();
            if (Ask(dialog))
            {
                SaveTrace(dialog.FileName);
            }
        });
        fileMenu.DropDownItems.Add(saveTraceItem);
        // The default printer, as the command line's /p prints.
        fileMenu.DropDownItems.Add(Command("Print", "&Print", true, delegate { LoadFileOperation.PrintActiveWindow(InterfaceManager); }));
        fileMenu.DropDownItems.Add(new ToolStripSeparator());
        fileMenu.DropDownOpening += delegate { EnableDocumentItems(); };
    }

    /// <summary>
    /// The View menu: one Add View item per view type, enabled where the active window takes it; the
    /// web browser view is left off, its control does not run under Mono.
    /// </summary>
    private ToolStripMenuItem CreateViewMenu()
    {
        ToolStripMenuItem viewMenu = new ToolStripMenuItem(Resources.musView);
        viewMenu.DropDownItems.Add(Command("Notes", AppConfig.GetString("notesLabel"), true, delegate { InterfaceManager.ActiveWindow.ShowNotes(false); }));
        viewMenu.DropDownItems.Add(Command("Properties", "Properties", true, delegate { InterfaceManager.ActiveWindow.ShowProperties(); }));
        viewMenu.DropDownItems.Add(Command("ZoomFull", "Zoom Full", true, delegate { InterfaceManager.ActiveWindow.ZoomFull(false); }));
        viewMenu.DropDownItems.Add(Command("ScaleFull", "Scale Full", true, delegate { InterfaceManager.ActiveWindow.ScaleFull(false); }));
        ToolStripMenuItem addView = new ToolStripMenuItem("Add View");
        foreach (ViewType viewType in Enum.GetValues(typeof(ViewType)))
        {
            if (viewType != ViewType.WebBrowser)
            {
                ViewType added = viewType;
                addViewItems[viewType] = Command("AddView." + viewType, ViewportFactory.GetViewDescription(viewType), true, delegate { InterfaceManager.ActiveWindow.AddViewType(added); });
                addView.DropDownItems.Add(addViewItems[viewType]);
            }
        }
        viewMenu.DropDownItems.Add(addView);
        viewMenu.DropDownOpening += delegate { EnableDocumentItems(); };
        return viewMenu;
    }

    /// <summary> A menu item under the name that automation knows it by </summary>
    private ToolStripMenuItem Command(string name, string text, bool onDocument, EventHandler click)
    {
        ToolStripMenuItem item = new ToolStripMenuItem(text, null, click);
        item.Name = name;
        commandItems.Add(item);
        if (onDocument)
        {
            documentItems.Add(item);
        }
        return item;
    }

    private void EnableDocumentItems()
    {
        IDocumentWindow window = InterfaceManager.ActiveWindow;
        // No trace is kept while another copy of the program holds the trace file.
        saveTraceItem.Enabled = Log2.TraceFileName != null;
        foreach (ToolStripMenuItem item in documentItems)
        {
            item.Enabled = window != null && window.CurrentViewportChild != null;
        }
        foreach (KeyValuePair<ViewType, ToolStripMenuItem> item in addViewItems)
        {
            item.Value.Enabled = window != null && window.ViewIsCompatible(item.Key);
        }
    }

    /// <summary> Asks for the file; reconnecting a device waits while the dialog is open </summary>
    private bool Ask(FileDialogService dialog)
    {
        BlockReconnect = 15;
        dialog.ShowModal(this);
        DoReconnect();
        return dialog.DialogResult == DialogResult.OK;
    }

    /// <summary> A file opens as a dropped one does </summary>
    private void Open(FileDialogService dialog)
    {
        if (Ask(dialog))
        {
            OpenFile(dialog.FileName);
        }
    }

    private void SaveAs(FileDialogService dialog, SavePreference preference)
    {
        if (Ask(dialog))
        {
            Save(dialog.FileName, preference);
        }
    }

    /// <summary>
    /// Writes the active window in the type its name tells (data, settings, csv/txt/mat, picture) as
    /// the command line's conversion does; the window then reports itself saved.
    /// </summary>
    internal bool Save(string fileName, SavePreference preference)
    {
        CaptureWindow window = InterfaceManager.ActiveWindow as CaptureWindow;
        FileSaver saver = new FileSaver(delegate(string message) { ShowDialog(message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error); }, InterfaceManager, null, null);
        saver.Save(fileName, FileTypeDetector.DetectFileType(fileName), preference, InterfaceManager.ActiveWindow.CircularBuffer.DisplayIndex);
        if (saver.IsSaved && window != null)
        {
            window.OnSaved();
        }
        return saver.IsSaved;
    }

    /// <summary> A copy of the program's trace log </summary>
    private static void SaveTrace(string fileName)
    {
        using (FileStream trace = new FileStream(Log2.TraceFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        using (FileStream copy = File.Create(fileName))
        {
            trace.CopyTo(copy);
        }
    }

    /// <summary> The title names the file that the window was saved to </summary>
    private void OnWindowSaved(IDocumentWindow window, bool dirty)
    {
        if (!dirty)
        {
            SetTitle(Path.GetFileName(UserFileSession.LastFilePath));
        }
    }
}
