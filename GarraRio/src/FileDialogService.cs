/*
 * Builds preconfigured Windows Forms open and save dialogs for settings, scope data, images,
 * exported data, traces and captures, and wraps each in an object that shows it and reports the
 * outcome. Each factory creates the dialog, applies the shared attributes first and the
 * kind-specific options after, so later steps can overwrite earlier ones.
 * DefaultDirectories.LastSelectedDocumentFolderPath is shared state: it seeds each new dialog's
 * starting folder, and ShowModal updates it after an OK. Callers show the dialog with ShowModal,
 * then read DialogResult, FileName and, for data export, MatchesSelectedFilter.
 */
using System;
using System.IO;

using System.Windows.Forms;

internal class FileDialogService
{
  #region static factory methods
  public static FileDialogService CreateSettingsSaveDialog()
  {
    SaveFileDialog saveFileDialog = new SaveFileDialog();
    // Shared attributes must come first, because the Formulate step reads InitialDirectory, which
    // they set, to suggest a file name.
    SetCommonSaveFileDialogAttributes(saveFileDialog);
    FormulateSettingsSaveDialog(saveFileDialog);
    return new FileDialogService(saveFileDialog);
  }

  public static FileDialogService CreateScopeSaveDialog()
  {
    SaveFileDialog saveFileDialog = new SaveFileDialog();
    SetCommonSaveFileDialogAttributes(saveFileDialog);
    FormulateScopeSaveDialog(saveFileDialog);
    return new FileDialogService(saveFileDialog);
  }

  public static FileDialogService CreateImageSaveDialog()
  {
    SaveFileDialog saveFileDialog = new SaveFileDialog();
    SetCommonSaveFileDialogAttributes(saveFileDialog);
    FormulateImageSaveDialog(saveFileDialog);
    return new FileDialogService(saveFileDialog);
  }

  public static FileDialogService CreateDataSaveDialog()
  {
    SaveFileDialog saveFileDialog = new SaveFileDialog();
    SetCommonSaveFileDialogAttributes(saveFileDialog);
    FormulateDataSaveDialog(saveFileDialog);
    return new FileDialogService(saveFileDialog);
  }

  public static FileDialogService CreateTraceSaveDialog()
  {
    SaveFileDialog saveFileDialog = new SaveFileDialog();
    SetCommonSaveFileDialogAttributes(saveFileDialog);
    FormulateTraceSaveDialog(saveFileDialog);
    return new FileDialogService(saveFileDialog);
  }

  public static FileDialogService CreateFilteredOpenDialog(string filter, string defaultExtension)
  {
    OpenFileDialog openFileDialog = new OpenFileDialog();
    // Open dialogs reuse the shared attributes, including the starting folder; the "pssettings"
    // default extension set there is replaced on the next line.
    SetCommonSaveFileDialogAttributes(openFileDialog);
    openFileDialog.DefaultExt = defaultExtension;
    SetCommonOpenFileDialogAttributes(openFileDialog);
    // Must follow SetCommonOpenFileDialogAttributes, which sets the settings filter; assigning
    // here replaces it with the caller's filter.
    openFileDialog.Filter = filter;
    return new FileDialogService(openFileDialog);
  }

  public static FileDialogService CreateSettingsOpenDialog()
  {
    OpenFileDialog openFileDialog = new OpenFileDialog();
    SetCommonSaveFileDialogAttributes(openFileDialog);
    // Keeps the settings open filter and the "pssettings" default extension from the shared
    // helpers.
    SetCommonOpenFileDialogAttributes(openFileDialog);
    return new FileDialogService(openFileDialog);
  }

  public static FileDialogService CreateCaptureOpenDialog()
  {
    OpenFileDialog openFileDialog = new OpenFileDialog();
    SetCommonSaveFileDialogAttributes(openFileDialog);
    // Sets the same open options as the settings variant, but with the capture filter.
    FormulateCaptureOpenDialog(openFileDialog);
    return new FileDialogService(openFileDialog);
  }
    
  #endregion

  private readonly System.Windows.Forms.FileDialog _fileDialog;
  /// <summary>
  /// Holds DialogResult.None, the enum's default, until ShowModal runs.
  /// </summary>
  private DialogResult _dialogResult;

  private FileDialogService(System.Windows.Forms.FileDialog fileDialog)
  {
    _fileDialog = fileDialog;
  }

  public void ShowModal(Form owner)
  {
    // Blocks until the user closes the dialog; the result is kept so DialogResult can report it
    // later.
    _dialogResult = _fileDialog.ShowDialog(owner);

    if (_dialogResult == DialogResult.OK)
    {
      // Only a confirmed choice moves the remembered folder, so the next dialog created starts in
      // this file's folder; cancelling leaves it unchanged.
      DefaultDirectories.LastSelectedDocumentFolderPath = Path.GetDirectoryName(_fileDialog.FileName);
    }
  }

  public DialogResult DialogResult
  {
    get
    {
      return _dialogResult;
    }
  }

  public string FileName
  {
    get
    {
      return _fileDialog.FileName;
    }
  }

  public bool MatchesSelectedFilter
  {
    get
    {
      // Filter strings alternate description and pattern, so the split yields pairs; FilterIndex
      // is 1-based, so the chosen pair's description sits at (FilterIndex - 1) * 2. With the data
      // filter and FilterIndex 1, filters[0] is the CSV description and the result is true; with
      // FilterIndex 2, filters[2], "Text files (*.txt)", is compared instead. The length check
      // gives false when the index points past the last pair.
      string[] filters = _fileDialog.Filter.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
      return filters.Length >= _fileDialog.FilterIndex * 2 && 
        filters[(_fileDialog.FilterIndex - 1) * 2].StartsWith(Velbebex.GarraRio.Properties.Resources.CsvSaveOption);
    }
  }

  #region Static Helper Routines
  private static void SetCommonSaveFileDialogAttributes(System.Windows.Forms.FileDialog fileDialog)
  {
    // Applied to every dialog the factories create, save and open alike.
    fileDialog.AddExtension = true;
    fileDialog.DereferenceLinks = true;
    fileDialog.DefaultExt = "pssettings";
    fileDialog.FilterIndex = 0;
    // Reads the folder remembered by the last confirmed ShowModal, so each factory call picks up
    // the latest value.
    fileDialog.InitialDirectory = DefaultDirectories.LastSelectedDocumentFolderPath;
    fileDialog.RestoreDirectory = true;
    fileDialog.ValidateNames = true;
  }

  private static void FormulateSettingsSaveDialog(SaveFileDialog saveFileDialog)
  {
    saveFileDialog.CreatePrompt = false;
    saveFileDialog.Filter = _settingsSaveFilter;
    saveFileDialog.OverwritePrompt = true;
    // Suggests a name based on the starting folder; each save variant repeats this pattern, and
    // only the filter differs.
    saveFileDialog.FileName = UserFileSession.NextFileName(saveFileDialog.InitialDirectory, null);
  }

  private static void FormulateScopeSaveDialog(SaveFileDialog saveFileDialog)
  {
    saveFileDialog.CreatePrompt = false;
    saveFileDialog.Filter = _scopeSaveFilter;
    saveFileDialog.OverwritePrompt = true;
    saveFileDialog.FileName = UserFileSession.NextFileName(saveFileDialog.InitialDirectory, null);
  }

  private static void FormulateImageSaveDialog(SaveFileDialog saveFileDialog)
  {
    saveFileDialog.CreatePrompt = false;
    saveFileDialog.Filter = _imageSaveFilter;
    saveFileDialog.OverwritePrompt = true;
    saveFileDialog.FileName = UserFileSession.NextFileName(saveFileDialog.InitialDirectory, null);
  }

  private static void FormulateDataSaveDialog(SaveFileDialog saveFileDialog)
  {
    saveFileDialog.CreatePrompt = false;
    saveFileDialog.Filter = _dataSaveFilter;
    saveFileDialog.OverwritePrompt = true;
    saveFileDialog.FileName = UserFileSession.NextFileName(saveFileDialog.InitialDirectory, null);
  }

  private static void FormulateTraceSaveDialog(SaveFileDialog saveFileDialog)
  {
    saveFileDialog.CreatePrompt = false;
    saveFileDialog.Filter = _traceSaveFilter;
    saveFileDialog.OverwritePrompt = true;
    saveFileDialog.FileName = UserFileSession.NextFileName(saveFileDialog.InitialDirectory, null);
  }

  private static void SetCommonOpenFileDialogAttributes(OpenFileDialog openFileDialog)
  {
    // Both checks make the dialog refuse names of files or folders that don't exist; single
    // selection keeps FileName to one path.
    openFileDialog.CheckFileExists = true;
    openFileDialog.CheckPathExists = true;
    openFileDialog.Filter = _settingsOpenFilter;
    openFileDialog.Multiselect = false;
    openFileDialog.ShowReadOnly = false;
  }

  private static void FormulateCaptureOpenDialog(OpenFileDialog openFileDialog)
  {
    openFileDialog.CheckFileExists = true;
    openFileDialog.CheckPathExists = true;
    openFileDialog.Filter = _captureOpenFilter;
    openFileDialog.Multiselect = false;
    openFileDialog.ShowReadOnly = false;
  }

  /// <summary>
  /// Each dialog's file types; the data dialog's CSV entry leads with the CsvSaveOption text that
  /// MatchesSelectedFilter looks for.
  /// </summary>
  static FileDialogService()
  {
    _settingsOpenFilter = "Settings files (*.pssettings;*.pss)|*.pssettings;*.pss|All files (*.*)|*.*";
    _captureOpenFilter = "Data files (*.psdata;*.psd)|*.psdata;*.psd|All files (*.*)|*.*";
    _settingsSaveFilter = "Settings files (*.pssettings)|*.pssettings";
    _scopeSaveFilter = "Data files (*.psdata)|*.psdata";
    _dataSaveFilter = Velbebex.GarraRio.Properties.Resources.CsvSaveOption + " files (*.csv)|*.csv|Text files (*.txt)|*.txt|MATLAB files (*.mat)|*.mat";
    _traceSaveFilter = "Trace files (*.xml)|*.xml";
    _imageSaveFilter = "PNG images (*.png)|*.png|GIF images (*.gif)|*.gif|Bitmap images (*.bmp)|*.bmp";
  }

  /// <summary>
  /// Each is set once in the static constructor and shared by every instance.
  /// </summary>
  private static readonly string _settingsOpenFilter;
  private static readonly string _captureOpenFilter;
  private static readonly string _settingsSaveFilter;
  private static readonly string _scopeSaveFilter;
  private static readonly string _dataSaveFilter;
  private static readonly string _traceSaveFilter;
  private static readonly string _imageSaveFilter;

  #endregion
}
