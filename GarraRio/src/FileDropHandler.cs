using System;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Event handler to handle dropping a file onto the dialog
/// </summary>
internal partial class FileDropHandler
{
  /// <summary>
  /// Called with the single dropped file name, only when TryGetFile accepts the drop.
  /// </summary>
  private readonly FileDropCallback _action;
  /// <summary>
  /// Constructor
  /// </summary>
  /// <param name="dropHandler">Callback to invoke on drop event</param>
  /// <param name="form">Parent form</param>
  public FileDropHandler(FileDropCallback dropHandler, DropHostForm form)
  {
    _action = dropHandler;
    _form = form;
  }

  /// <summary>
  /// Only file-list drops are considered; text or other formats never reach TryGetFile.
  /// </summary>
  private bool Handleable(DragEventArgs e)
  {
    return e.Data.GetDataPresent(DataFormats.FileDrop);
  }

  /// <summary>
  /// Drag event handler
  /// </summary>
  /// <param name="e">Event arguments</param>
  public void UpdateDragEffect(DragEventArgs e)
  {
    // Can this type of file be handled, otherwise return early
    if (!DragDropEnabled())
    {
      e.Effect = DragDropEffects.None;
      return;
    }

    // When the data holds no files, Effect is left as the framework set it.
    if (Handleable(e))
    {
      string fileName;
      e.Effect = TryGetFile(e, out fileName) ? DragDropEffects.Copy : DragDropEffects.None;
    }
  }

  /// <summary>
  /// Drop event handler
  /// </summary>
  /// <param name="e">Event arguments</param>
  /// <returns>True if the dropped data holds files</returns>
  public bool HandleDragDrop(DragEventArgs e)
  {
    // Can this type of file be handled, otherwise return early
    if (!DragDropEnabled())
    {
      e.Effect = DragDropEffects.None;
      return false;
    }

    if (Handleable(e))
    {
      string fileName;
      if (TryGetFile(e, out fileName))
      {
        _action(fileName);
      }
    }

    // The result reports whether files were present, so it is true even when TryGetFile rejected
    // them and the callback never ran.
    return Handleable(e);
  }

  /// <summary>
  /// Determines whether the dragged data can be dropped
  /// </summary>
  /// <param name="e">Event arguments</param>
  /// <returns>True if the dragged data holds files</returns>
  public bool CanDrop(DragEventArgs e)
  {
    // Can this type of file be handled, otherwise return early
    if (!DragDropEnabled())
    {
      e.Effect = DragDropEffects.None;
      return false;
    }
    // Unlike the other handlers, this does not check the individual file through TryGetFile.
    return Handleable(e);
  }

  public void OnDragLeave(EventArgs e)
  {
    // Ignore, not useful for DnD into an application
  }
}
