using System.IO;
using System.Windows.Forms;
using Velbebex.GarraRio.Properties;

/// <summary>
/// Provides an interactive implementation of the crash report
/// </summary>
internal class InteractiveReportGenerator : ReportGenerator, ExceptionReportWriter
{
  private readonly SaveFileDialogWrapper _saveFileDialogUi;

  private bool _closeDialog;

  /// <summary>
  /// Default constructor
  /// </summary>
  public InteractiveReportGenerator() : base(AppPaths.WritableDataFolder)
  {
    _saveFileDialogUi = new SaveFileDialogWrapper();
  }

  /// <summary>
  /// Lets the user choose where the report is saved
  /// </summary>
  public void ConfigureReport()
  {
    // Starts from the generated unique default so the save dialog proposes that folder and name.
    base.ConfigureReport();
   
    _saveFileDialogUi.Filter = Resources.SaveFileDialogFilter + @" (*.zip)|*.zip";
    _saveFileDialogUi.InitialDirectory = new FileInfo(reportPath).Directory.FullName;
    _saveFileDialogUi.FileName = Path.GetFileName(reportPath);

    // Display UI
    DialogResult result = _saveFileDialogUi.ShowSaveDialog();

    // Taken even when the user cancels; only _closeDialog records whether the choice was
    // confirmed.
    reportPath = _saveFileDialogUi.FileName;
    _closeDialog = result == DialogResult.OK;
  }

  /// <summary>
  /// Indicates whether a UI should close upon action
  /// </summary>
  public bool CloseDialog
  {
    get
    {
      return _closeDialog;
    }
  }
}
