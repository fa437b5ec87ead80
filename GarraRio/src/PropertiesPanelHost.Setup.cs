/*
 * Binds controls the capture window already built: the close button and the notes control's state
 * and visibility events go to this host's handlers. The starting layout follows the notes'
 * visibility and the saved properties-view setting.
 */
using System;
using System.Windows.Forms;

/// <summary>
/// PropertiesPanelHost's other half: wires the notes panel and the properties column of a
/// CaptureWindowGui.
/// </summary>
internal partial class PropertiesPanelHost
{
  private readonly PropertiesGui captureWindowListener;

  public PropertiesPanelHost(CaptureWindowGui captureWindowGui, SplitContainer splitContainer, Control closeButton, NotesControl notesControl, PropertiesGui propertiesGui)
  {
    this.captureWindowGui = captureWindowGui;
    this.splitContainer = splitContainer;
    this.notesControl = notesControl;
    this.captureWindowListener = propertiesGui;
    closeButton.Click += new EventHandler(this.OnClosePropertiesClicked);
    notesControl.WindowStateChanged += new EventHandler(this.OnNotesWindowStateChanged);
    notesControl.IsVisibleChanged += new EventHandler(this.OnNotesVisibleChanged);
    // The second panel starts collapsed exactly when the notes are hidden.
    this.splitContainer.Panel2Collapsed = !notesControl.IsVisible;
    this.captureWindowGui.PropertiesColumnAutoSize = GuiItemSettings.Instance.ViewPropertiesVisible;
  }
}
