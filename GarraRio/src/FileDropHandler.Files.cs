using System.Windows.Forms;

internal partial class FileDropHandler
{
  /// <summary>
  /// The main window; drops are refused while it is disabled (a dialog or an operation holds it).
  /// </summary>
  private readonly DropHostForm _form;

  private bool DragDropEnabled()
  {
    return _form.Enabled;
  }

  /// <summary>
  /// Accepts a drop of exactly one data or settings file.
  /// </summary>
  private bool TryGetFile(DragEventArgs e, out string fileName)
  {
    fileName = null;
    string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
    if (files == null || files.Length != 1)
    {
      return false;
    }
    FileType type = FileTypeDetector.DetectFileType(files[0]);
    if (type != FileType.Waveform && type != FileType.Settings)
    {
      return false;
    }
    fileName = files[0];
    return true;
  }
}
