/*
 * Toolbar button clicks are relayed to a zoom controller, and the buttons' visibility and enabled
 * state are managed here. Each setter compares against the current state and writes only on a
 * change. For the tool group, that state is the cached toolsEnabled flag rather than the controls
 * themselves.
 */
using System.Windows.Forms;
using System;
using System.Diagnostics.CodeAnalysis;

internal partial class ToolbarItemsHost
{
  private readonly IZoomController zoomController;
  /// <summary>
  /// Starts false, so a first call to SetToolsEnabled(false) changes nothing.
  /// </summary>
  private bool toolsEnabled;
  private ToolbarItemsHost.ZoomState primaryState;
  private ToolbarItemsHost.ZoomState secondaryState;

  [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
  public IZoomController GetZoomController()
  {
    return this.zoomController;
  }

  /// <summary>
  /// Item visibility is updated only when fce's own flag differs, and GetVisible reads fce alone.
  /// </summary>
  public void SetVisible(bool visible)
  {
    if (this.fce.Visible != visible)
    {
      this.fce.Visible = visible;
      foreach (ToolStripItem item in this.fcd.Items)
      {
        item.Visible = visible;
      }
    }
  }

  public bool GetVisible()
  {
    return this.fce.Visible;
  }

  /// <summary>
  /// The buttons f and g are not in this group; they have their own setters below.
  /// </summary>
  public void SetToolsEnabled(bool enabled)
  {
    if (this.toolsEnabled != enabled)
    {
      this.fcd.fcm.Enabled = enabled;
      this.fcd.b.Enabled = enabled;
      this.fcd.c.Enabled = enabled;
      this.fcd.d.Enabled = enabled;
      this.fcd.fcn.Enabled = enabled;
      this.fcd.fco.Enabled = enabled;
      this.fcd.e.Enabled = enabled;
      this.toolsEnabled = enabled;
    }
  }

  public void Set100PercentEnabled(bool enabled)
  {
    if (this.fcd.g.Enabled != enabled)
    {
      this.fcd.g.Enabled = enabled;
    }
  }

  public void SetZoomUndoEnabled(bool enabled)
  {
    if (this.fcd.f.Enabled != enabled)
    {
      this.fcd.f.Enabled = enabled;
    }
  }

  /// <summary>
  /// Only primaryState is checked for null; secondaryState is expected to be set whenever
  /// primaryState is.
  /// </summary>
  public void ResetStates()
  {
    if (this.primaryState != null)
    {
      this.primaryState.a();
      this.secondaryState.a();
    }
  }

  /// <summary>
  /// Dispatch is by reference comparison with each button, so a sender that matches none does
  /// nothing. Button letters do not match controller letters: zoom out calls e, and marquee calls
  /// d.
  /// </summary>
  private void OnToolButtonClick(object sender, EventArgs e)
  {
    if (sender == this.fcd.fcm)
    {
      UiLog.Write("Selection tool button clicked");
      this.zoomController.a();
    }
    else
    {
      if (sender == this.fcd.b)
      {
        UiLog.Write("Drag tool button clicked");
        this.zoomController.b();
      }
      else
      {
        if (sender == this.fcd.c)
        {
          UiLog.Write("Zoom in tool button clicked");
          this.zoomController.c();
        }
        else
        {
          if (sender == this.fcd.d)
          {
            UiLog.Write("Zoom out tool button clicked");
            this.zoomController.e();
          }
          else
          {
            if (sender == this.fcd.e)
            {
              UiLog.Write("Marquee zoom tool button clicked");
              this.zoomController.d();
            }
            else
            {
              if (sender == this.fcd.f)
              {
                UiLog.Write("Zoom undo clicked");
                this.zoomController.g();
              }
              else
              {
                if (sender == this.fcd.g)
                {
                  UiLog.Write("100% zoom button clicked");
                  this.zoomController.f();
                }
              }
            }
          }
        }
      }
    }
  }

  private partial class ZoomState
  {
    private readonly bool isActive;
    private readonly IZoomController owner;
  }
}
