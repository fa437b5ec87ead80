/*
 * Lays out a capture window's GUI as a split container, with the current document's viewport grid
 * filling the top panel and the notes control in the bottom one. Notes state drives the splitter:
 * hidden notes collapse the bottom panel, minimised notes fix it at the minimised height, and
 * otherwise it takes the notes' computed height. SetCaptureWindow swaps documents and moves the
 * viewport-change subscription to the new window. Calls to SetCaptureWindow and RefreshLayout from
 * other threads are marshalled to the GUI's thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal partial class PropertiesPanelHost : IClientSized
{
  private readonly CaptureWindowGui captureWindowGui;
  private readonly NotesControl notesControl;
  private readonly SplitContainer splitContainer;
  private IDocumentWindow captureWindow;

  private void SetSplitLocation()
  {
    // The distance is measured from the top, so with height 600, notes height 150 and splitter
    // width 4 it is 446.
    this.splitContainer.SplitterDistance = this.splitContainer.Height - this.notesControl.ComputeHeight() - this.splitContainer.SplitterWidth;
  }

  /// <summary>
  /// The window's border (outer size minus client size) is added to the requested width and to the
  /// existing minimum height; the requested height becomes the top panel's minimum. Example: width
  /// 400 with outer 820 and client 800 gives 420.
  /// </summary>
  public void SetMinimumSize(Size size)
  {
    Size size1 = new Size(size.Width, this.captureWindowGui.MinimumSize.Height);
    size1.Width = size1.Width + (this.captureWindowGui.Size.Width - this.captureWindowGui.ClientSize.Width);
    size1.Height = size1.Height + (this.captureWindowGui.Size.Height - this.captureWindowGui.ClientSize.Height);
    this.captureWindowGui.MinimumSize = size1;
    this.splitContainer.Panel1MinSize = size.Height;
  }

  /// <summary>
  /// The top panel's client area, where the viewport grid sits.
  /// </summary>
  public Rectangle GetClientRectangle()
  {
    Rectangle clientRectangle = this.splitContainer.Panel1.ClientRectangle;
    return clientRectangle;
  }

  private void OnNotesWindowStateChanged(object sender, EventArgs e)
  {
    if (this.notesControl.WindowState == FormWindowState.Minimized)
    {
      // Minimised notes shrink the bottom panel to the minimised height and lock the splitter,
      // while restored notes unlock it before resizing. Neither branch subtracts the splitter
      // width as SetSplitLocation does.
      this.splitContainer.SplitterDistance = this.splitContainer.Height - this.notesControl.MinimizedHeight;
      this.splitContainer.IsSplitterFixed = true;
    }
    else
    {
      this.splitContainer.IsSplitterFixed = false;
      this.splitContainer.SplitterDistance = this.splitContainer.Height - this.notesControl.ComputeHeight();
    }
  }

  private void OnNotesVisibleChanged(object sender, EventArgs e)
  {
    if (this.notesControl.IsVisible)
    {
      // The panel is uncollapsed before the splitter is sized, so the new distance applies to a
      // visible panel.
      this.splitContainer.Panel2Collapsed = false;
      this.notesControl.Visible = true;
      this.splitContainer.SplitterDistance = this.splitContainer.Height - this.notesControl.ComputeHeight();
    }
    else
      this.splitContainer.Panel2Collapsed = true;
  }

  public void ShowPropertiesPanel()
  {
    this.captureWindowGui.PropertiesColumnAutoSize = true;
    // Visibility is stored in the shared GuiItemSettings instance and not in this host.
    GuiItemSettings.Instance.ViewPropertiesVisible = true;
  }

  private void OnClosePropertiesClicked(object sender, EventArgs e)
  {
    UiLog.Write("Close Properties panel item clicked", new object[0]);
    this.captureWindowGui.PropertiesColumnAutoSize = false;
    GuiItemSettings.Instance.ViewPropertiesVisible = false;
  }

  public void ShowNotes(string notes)
  {
    this.notesControl.Notes = notes;
    this.ShowPanel(true);
  }

  public void ShowPanel(bool onlyIfAvailable)
  {
    // With onlyIfAvailable set, null or empty notes leave the panel as it is; otherwise it is
    // shown, restored and focused. ShowNotes(string) always passes true, so empty text does not
    // open it.
    if (onlyIfAvailable && string.IsNullOrEmpty(this.notesControl.Notes))
      return;

    this.notesControl.IsVisible = true;
    this.notesControl.WindowState = FormWindowState.Normal;
    this.splitContainer.Panel2.Select();
    this.notesControl.Focus();
  }

  public void WriteNotesTo(DisplaySettings printer)
  {
    printer.SetNotes(this.notesControl.Notes);
  }

  public void HidePanel()
  {
    this.notesControl.IsVisible = false;
  }

  public void SetCaptureWindow(IDocumentWindow captureWindow)
  {
    if (this.captureWindowGui.InvokeRequired)
    {
      // Re-runs the method synchronously on the GUI thread with the same argument.
      this.captureWindowGui.Invoke((Delegate) new MethodInvoker(() => this.SetCaptureWindow(captureWindow)));
      return;
    }

    // The old window is unsubscribed first, so it stops calling OnViewportChildChanged.
    if (this.captureWindow != null)
      this.captureWindow.ViewportChildChanged -= new WindowHandler(this.OnViewportChildChanged);

    // For a null or IsNull window the layout is left untouched, but the window is still stored and
    // the listener is still updated.
    if (captureWindow != null && !captureWindow.IsNull)
    {
      this.captureWindowGui.SuspendLayout();
      ViewportPanel viewportGrid = (ViewportPanel) captureWindow.ViewportGrid;

      // A disposed grid is neither added nor subscribed, and the previous grid then stays in the
      // top panel.
      if (!viewportGrid.IsDisposed)
      {
        this.splitContainer.Panel1.Controls.Clear();
        viewportGrid.Dock = DockStyle.Fill;
        this.splitContainer.Panel1.Controls.Add(viewportGrid);
        this.splitContainer.Panel1.Select();
        captureWindow.ViewportChildChanged += new WindowHandler(this.OnViewportChildChanged);
      }
      this.captureWindowGui.ResumeLayout();
    }

    this.captureWindow = captureWindow;
    // The listener is updated at once, so it reflects the new window without waiting for a change
    // event.
    this.OnViewportChildChanged(this.captureWindow);
  }

  private void OnViewportChildChanged(IDocumentWindow window)
  {
    // The argument is ignored; the stored window is used.
    this.captureWindowListener.Update(this.captureWindow);
  }

  public void RefreshLayout()
  {
    if (this.captureWindowGui.InvokeRequired)
    {
      this.captureWindowGui.Invoke((Delegate) new MethodInvoker(this.RefreshLayout));
      return;
    }

    this.captureWindowGui.Refresh();
  }
}
