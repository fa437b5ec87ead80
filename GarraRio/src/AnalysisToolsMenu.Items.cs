/*
 * Builds the analysis Tools menu: the constructor creates the items, wires each one's click to a
 * handler, nests them in submenus under the root s, and RootItem hands out that root. The maths
 * submenu fdm and the list fds also go to an AnalysisActions, whose lqx removes the items listed
 * in fds from fdm and then adds one check item per maths channel. fds therefore always tracks the
 * items added at run time.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>
/// AnalysisToolsMenu's items: the root (s) with probes (fdd), reference waveforms (fdf, its listed
/// references fdt, the dialog fdg), masks (fdh: add fdi, clear fdj, save fdk), alarms (fde), macro
/// recorder (fdl), maths channels (fdm: the dialog fdn, the window's channels fds, the entries
/// fdp, fdq, fdr, r) and serial decoding (fdo). Entries whose tool has no window are disabled.
/// </summary>
internal partial class AnalysisToolsMenu
{
    private readonly ToolStripMenuItem s = new ToolStripMenuItem("&Tools");
    private readonly ToolStripMenuItem fdd = new ToolStripMenuItem("Probes...");
    private readonly ToolStripMenuItem fde = new ToolStripMenuItem("Alarms...");
    private readonly ToolStripMenuItem fdf = new ToolStripMenuItem("Reference waveforms");
    private readonly ToolStripMenuItem fdg = new ToolStripMenuItem("Reference waveforms...");
    private readonly ToolStripMenuItem fdh = new ToolStripMenuItem("Masks");
    private readonly ToolStripMenuItem fdi = new ToolStripMenuItem("Add masks...");
    private readonly ToolStripMenuItem fdj = new ToolStripMenuItem("Clear masks");
    private readonly ToolStripMenuItem fdk = new ToolStripMenuItem("Save masks...");
    private readonly ToolStripMenuItem fdl = new ToolStripMenuItem("Macro recorder...");
    private readonly ToolStripMenuItem fdm = new ToolStripMenuItem("Maths channels");
    private readonly ToolStripMenuItem fdn = new ToolStripMenuItem("Maths channels...");
    private readonly ToolStripMenuItem fdo = new ToolStripMenuItem("Serial decoding...");
    private readonly ToolStripMenuItem fdp = new ToolStripMenuItem("c");
    private readonly ToolStripMenuItem fdq = new ToolStripMenuItem("n");
    private readonly ToolStripMenuItem fdr = new ToolStripMenuItem("o");
    private readonly ToolStripMenuItem r = new ToolStripMenuItem("r");
    /// <summary>
    /// Holds only the channel items that AnalysisActions adds to fdm, so a later refresh can take
    /// exactly those out again; the fixed maths entries are never in it.
    /// </summary>
    private readonly List<ToolStripItem> fds = new List<ToolStripItem>();
    private readonly List<ToolStripItem> fdt = new List<ToolStripItem>();

    public AnalysisToolsMenu(InterfaceManager interfaceManager, IWin32Window owner)
    {
        this.interfaceManager = interfaceManager;
        // fdm and fds are handed over as the same instances, so the items the actions add or
        // remove show up in this menu.
        this.actions = new AnalysisActions(owner, fdm, fds);
        fdd.Click += OnProbesManagerClick;
        fde.Click += OnAlarmClick;
        fdg.Click += OnReferenceWaveformClick;
        fdi.Click += OnMaskAddClick;
        fdj.Click += OnMaskClearClick;
        fdk.Click += OnMaskSaveClick;
        fdl.Click += OnMacroRecorderClick;
        fdn.Click += OnMathsChannelClick;
        fdo.Click += OnSerialDecodingClick;
        fdp.Click += OnActionCClick;
        fdq.Click += OnActionNClick;
        fdr.Click += OnActionOClick;
        r.Click += OnActionRClick;
        // Each time the maths submenu opens, OnUpdateItems runs before its items are shown.
        fdm.DropDownOpening += OnUpdateItems;
        fdf.DropDownItems.Add(fdg);
        fdh.DropDownItems.AddRange(new ToolStripItem[] { fdi, fdj, fdk });
        // AddRange keeps this order, and items added later with DropDownItems.Add come after r.
        fdm.DropDownItems.AddRange(new ToolStripItem[] { fdn, fdp, fdq, fdr, r });
        s.DropDownItems.AddRange(new ToolStripItem[] { fdd, fdf, fdm, fdh, fde, fdl, fdo });
        // Reference waveforms, the macro recorder and the c, n, o and r entries start disabled,
        // though their click handlers stay wired.
        foreach (ToolStripItem item in new ToolStripItem[] { fdf, fdl, fdp, fdq, fdr, r })
        {
            item.Enabled = false;
        }
        additionalItems = new ToolStripItem[] { fdp, fdq, fdr, r };
    }

    public override ToolStripMenuItem RootItem
    {
        get { return s; }
    }
}
