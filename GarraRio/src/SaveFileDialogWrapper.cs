/*
 * Wraps one SaveFileDialog: callers set the filter, folder and suggested name, call
 * ShowSaveDialog, then read FileName back to get the chosen path.
 */
using System.Windows.Forms;

/// <summary>
/// Provides an encapsulation of the SaveFileDialog
/// </summary>
internal class SaveFileDialogWrapper
{
  private readonly SaveFileDialog _saveFileDialog = new SaveFileDialog();

  public string FileName
  {
    get { return _saveFileDialog.FileName; }
    set { _saveFileDialog.FileName = value; }
  }

  public string Filter
  {
    set { _saveFileDialog.Filter = value; }
  }

  public string InitialDirectory
  {
    set { _saveFileDialog.InitialDirectory = value; }
  }

  public DialogResult ShowSaveDialog()
  {
    return _saveFileDialog.ShowDialog();
  }
}
