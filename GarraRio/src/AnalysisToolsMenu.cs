/*
 * Groups of menu items are enabled, disabled or removed together, and each click handler forwards
 * to the action object or the interface manager, most of them logging a UI line first. The
 * ContextMenuItems getter calls lqx on the actions, then returns only those top-level entries that
 * currently have child items. The two clear methods each empty a drop-down along with a companion
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

internal partial class AnalysisToolsMenu : MenuBase
{
  private readonly InterfaceManager interfaceManager;
  private ToolStripItem[] additionalItems;
  private readonly AnalysisActions actions;

  public void SetMainItemsEnabled(bool enabled)
  {
    this.fdf.Enabled = enabled;
    this.fdd.Enabled = enabled;
  }

  public void SetSecondaryItemsEnabled(bool enabled)
  {
    this.fdl.Enabled = enabled;
  }

  public void SetRootItemEnabled(bool enabled)
  {
    this.s.Enabled = enabled;
  }

  /// <summary>
  /// The first three items follow enabled alone, while the last three need both flags; for example
  /// (true, false) enables the first three and disables the rest.
  /// </summary>
  public void SetMenuItemsEnabled(bool enabled, bool extendedEnabled)
  {
    this.fdo.Enabled = enabled;
    this.fdm.Enabled = enabled;
    this.fdh.Enabled = enabled;
    this.fdi.Enabled = enabled && extendedEnabled;
    this.fdj.Enabled = enabled && extendedEnabled;
    this.fdk.Enabled = enabled && extendedEnabled;
  }

  /// <summary>
  /// Note the crossed flags: secondEnabled drives the first assignment and firstEnabled the second.
  /// The three items that SetMenuItemsEnabled ties to extendedEnabled are forced on here, so
  /// whichever of the two methods runs last decides their state.
  /// </summary>
  public void SetRecorderItemsEnabled(bool firstEnabled, bool secondEnabled)
  {
    this.fdr.Enabled = secondEnabled;
    this.r.Enabled = firstEnabled;
    this.fdj.Enabled = true;
    this.fdk.Enabled = true;
    this.fdi.Enabled = true;
  }

  /// <summary>
  /// Items are removed from the drop-down rather than hidden, and the two branches remove different
  /// entries; neither branch adds anything back.
  /// </summary>
  public void SetProbeMenuItemsVisible(bool visible)
  {
    if (!visible)
    {
      this.fdm.DropDownItems.Remove(this.fdr);
      this.fdm.DropDownItems.Remove(this.r);
      this.fdm.DropDownItems.Remove(this.fdq);
    }
    else
    {
      this.fdm.DropDownItems.Remove(this.fdp);
    }
  }

  public void SetPrimaryItemEnabled(bool enabled)
  {
    this.fdf.Enabled = enabled;
  }

  public void ClearProbeMenu()
  {
    this.fdm.DropDownItems.Clear();
    this.fds.Clear();
  }

  public void ClearMainMenu()
  {
    this.fdf.DropDownItems.Clear();
    this.fdt.Clear();
  }

  public ToolStripItem[] ContextMenuItems
  {
    get
    {
      // lqx runs before the child counts are read, so any change it makes to the drop-downs is
      // reflected in the result.
      this.actions.lqx();
      List<ToolStripItem> list = new List<ToolStripItem>();
      // An entry with no children is left out; if both are empty the getter returns an empty
      // array, not null.
      if (this.fdf.DropDownItems.Count > 0)
      {
        list.Add(this.fdf);
      }
      if (this.fdm.DropDownItems.Count > 0)
      {
        list.Add(this.fdm);
      }
      return list.ToArray();
    }
  }

  public void SetAlarmItemEnabled(bool enabled)
  {
    this.fde.Enabled = enabled;
  }

  public void SetTertiaryItemEnabled(bool enabled)
  {
    this.fdg.Enabled = enabled;
  }

  private void OnActionCClick(object sender, EventArgs e)
  {
    this.actions.c();
  }

  private void OnProbesManagerClick(object sender, EventArgs e)
  {
    UiLog.Write("Probes manager menu item clicked");

    this.interfaceManager.lne();
  }

  private void OnReferenceWaveformClick(object sender, EventArgs e)
  {
    UiLog.Write("Reference Waveform Button Click");
    this.actions.e();
  }

  private void OnMathsChannelClick(object sender, EventArgs e)
  {
    UiLog.Write("Maths Channel Button Click");
    this.actions.d();
  }

  private void OnMaskAddClick(object sender, EventArgs e)
  {
    UiLog.Write("Mask Add Button Click");
    this.actions.f();
  }

  private void OnMaskClearClick(object sender, EventArgs e)
  {
    UiLog.Write("Mask Clear Button Click");
    this.actions.g();
  }

  private void OnAlarmClick(object sender, EventArgs e)
  {
    UiLog.Write("Alarm Button Click");
    this.actions.h();
  }

  private void OnMacroRecorderClick(object sender, EventArgs e)
  {
    UiLog.Write("Macro Recorder Button Click");
    this.actions.i();
  }

  private void OnMaskSaveClick(object sender, EventArgs e)
  {
    UiLog.Write("Mask Save Button Click");
    this.actions.j();
  }

  private void OnSerialDecodingClick(object sender, EventArgs e)
  {
    UiLog.Write("Serial Decoding Button Click");
    this.actions.l();
  }

  private void OnActionNClick(object sender, EventArgs e)
  {
    this.actions.n();
  }

  private void OnActionOClick(object sender, EventArgs e)
  {
    this.actions.o();
  }

  private void OnActionQClick(object sender, EventArgs e)
  {
    this.actions.q();
  }

  private void OnActionRClick(object sender, EventArgs e)
  {
    this.actions.r();
  }

  /// <summary>
  /// This makes the same call that the ContextMenuItems getter makes before building its list.
  /// </summary>
  private void OnUpdateItems(object sender, EventArgs e)
  {
    this.actions.lqx();
  }
}
