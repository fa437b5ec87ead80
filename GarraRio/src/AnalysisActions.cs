using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>
/// What the analysis menu's entries do, on the main window's active document window. Entries whose
/// tool has no window yet (reference waveforms, macro recorder, and c, n, o, q, r)
/// are disabled by AnalysisToolsMenu and only log.
/// </summary>
internal class AnalysisActions
{
    private readonly IWin32Window owner;
    private readonly ToolStripMenuItem mathsMenu;
    private readonly List<ToolStripItem> mathsItems;
    /// <summary> The masks added through the menu, each tested by its window's store </summary>
    private readonly List<MaskTest> masks = new List<MaskTest>();

    public AnalysisActions(IWin32Window owner, ToolStripMenuItem mathsMenu, List<ToolStripItem> mathsItems)
    {
        this.owner = owner;
        this.mathsMenu = mathsMenu;
        this.mathsItems = mathsItems;
    }

    /// <summary> Opens the maths channels dialog on the active window's channels, if one is open </summary>
    public void d()
    {
        if (AppHost.Current.IsNull)
        {
            return;
        }
        using (MathChannelsDialog dialog = new MathChannelsDialog())
        {
            dialog.ShowDialog(owner);
        }
    }

    /// <summary>
    /// Lists the active window's maths channels in the maths menu, each a check item that shows or
    /// hides it.
    /// </summary>
    public void lqx()
    {
        foreach (ToolStripItem item in mathsItems)
        {
            mathsMenu.DropDownItems.Remove(item);
        }
        mathsItems.Clear();
        IDocumentWindow window = AppHost.Current;
        if (window.IsNull)
        {
            return;
        }
        ChannelRepository repository = window.ChannelRepository;
        foreach (ChannelSource source in repository.lsr())
        {
            ChannelNode channel = source as ChannelNode;
            if (channel != null)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(channel.GetId()) { Checked = channel.IsEnabled, CheckOnClick = true };
                item.CheckedChanged += delegate
                {
                    channel.SetEnabled(item.Checked);
                    if (item.Checked)
                    {
                        window.ViewportGrid.AddChannelToViewportChild(channel.a());
                    }
                    else
                    {
                        window.ViewportGrid.UpdateViewportsByChannel(channel.a());
                    }
                };
                mathsItems.Add(item);
                mathsMenu.DropDownItems.Add(item);
            }
        }
    }

    public void c() { Unavailable("c"); }
    public void e() { Unavailable("reference waveforms"); }
    private static CaptureWindow Window
    {
        get { return AppHost.Hub == null ? null : AppHost.Hub.ActiveWindow as CaptureWindow; }
    }

    /// <summary>
    /// Loads a mask file, tests it on the active window's first channel and opens it in the mask editor.
    /// </summary>
    public void f()
    {
        CaptureWindow window = Window;
        using (OpenFileDialog dialog = new OpenFileDialog())
        {
            Mask mask = window == null || dialog.ShowDialog(owner) != DialogResult.OK ? null : Mask.LoadFromFile(dialog.FileName);
            if (mask == null)
            {
                Unavailable("mask add");
                return;
            }
            MaskTest test = new MaskTest(mask, window.DeviceModelAdapters.a(), window.AlarmController);
            test.SetTestStore(window.TestStore, new Channel2(window.ChannelRepository.a(0), null, null, null, null));
            window.TestStore.AddTest(test);
            masks.Add(test);
            MaskEditorForm editor = new MaskEditorForm();
            editor.SetMask(mask);
            ((Control)owner).Controls.Add(editor);
            editor.BringToFront();
            editor.RequestVisibility(true);
        }
    }

    /// <summary> Takes every added mask off its window's tests </summary>
    public void g()
    {
        foreach (MaskTest test in masks)
        {
            test.GetTestStore.RemoveTest(test);
        }
        masks.Clear();
    }

    /// <summary> Opens the alarms dialog on the active window's alarm sources </summary>
    public void h()
    {
        CaptureWindow window = Window;
        if (window == null)
        {
            Unavailable("alarms");
            return;
        }
        using (AlarmsDialog dialog = new AlarmsDialog(window.AlarmController.Devices, window.DeviceModelAdapters.a()))
        {
            dialog.ShowDialog(owner);
        }
    }

    public void i() { Unavailable("macro recorder"); }

    /// <summary> Saves the last added mask as XML </summary>
    public void j()
    {
        using (SaveFileDialog dialog = new SaveFileDialog())
        {
            if (masks.Count > 0 && dialog.ShowDialog(owner) == DialogResult.OK)
            {
                try { masks[masks.Count - 1].Mask.SaveToFile(dialog.FileName); }
                catch (System.UnauthorizedAccessException ex) { MessageBox.Show(owner, ex.Message); }
            }
        }
    }
    /// <summary>
    /// Decodes the current view's selected (else first active) channel: its packet table opens below
    /// the graph, the table's protocol box chooses the protocol, and the protocol's settings show.
    /// </summary>
    public void l()
    {
        ScopeViewBase view = Window == null ? null : Window.CurrentViewportChild;
        Channel2[] active = view == null || view.SerialDecodingStore == null ? new Channel2[0] : view.ViewChannelStore.GetActiveChannels();
        Channel2 channel = view == null ? null : view.ViewChannelStore.GetSelectedChannel() ?? (active.Length > 0 ? active[0] : null);
        if (channel == null)
        {
            Unavailable("serial decoding");
            return;
        }
        DataCache cache = view.SerialDecodingStore.GetDataCache(channel, true);
        if (cache.Decoder == null)
        {
            cache.SetProtocol(cache.GetMapNames()[0]);
        }
        cache.EditSettings(owner);
    }
    public void n() { Unavailable("n"); }
    public void o() { Unavailable("o"); }
    public void q() { Unavailable("q"); }
    public void r() { Unavailable("r"); }

    private static void Unavailable(string entry)
    {
        UiLog.Write("Analysis menu: no window for " + entry);
    }
}
