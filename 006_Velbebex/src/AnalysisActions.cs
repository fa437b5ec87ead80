using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>
/// What the analysis menu's entries do, on the main window's active document window. Entries whose
/// tool has no window yet (reference waveforms, alarms, macro recorder, serial decoding, the
/// masks of the active window, and c, n, o, q, r) are disabled by AnalysisToolsMenu and only log.
/// </summary>
internal class AnalysisActions
{
    private readonly IWin32Window owner;
    private readonly ToolStripMenuItem mathsMenu;
    private readonly List<ToolStripItem> mathsItems;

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
                item.CheckedChanged += delegate { channel.SetEnabled(item.Checked); };
                mathsItems.Add(item);
                mathsMenu.DropDownItems.Add(item);
            }
        }
    }

    public void c() { Unavailable("c"); }
    public void e() { Unavailable("reference waveforms"); }
    public void f() { Unavailable("mask add"); }
    public void g() { Unavailable("mask clear"); }
    public void h() { Unavailable("alarms"); }
    public void i() { Unavailable("macro recorder"); }
    public void j() { Unavailable("mask save"); }
    public void l() { Unavailable("serial decoding"); }
    public void n() { Unavailable("n"); }
    public void o() { Unavailable("o"); }
    public void q() { Unavailable("q"); }
    public void r() { Unavailable("r"); }

    private static void Unavailable(string entry)
    {
        UiLog.Write("Analysis menu: no window for " + entry);
    }
}
