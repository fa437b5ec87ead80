/// <summary>
/// The main window's document side: the hub that holds the document windows.
/// </summary>
internal partial class DropHostForm
{
    private InterfaceManager interfaceManager;

    internal InterfaceManager InterfaceManager
    {
        get { return interfaceManager ?? (interfaceManager = new InterfaceManager(this)); }
    }

    /// <summary> A settings file (File, Open Settings, or dropped) replaces the settings in use (a refused one is told of and leaves them); a data file opens in a window </summary>
    partial void OpenDocument(string fileName)
    {
        if (FileTypeDetector.DetectFileType(fileName) == FileType.Settings)
        {
            try
            {
                SettingsStore.Open(fileName);
            }
            catch (AppException e)
            {
                ShowDialog(e.Message, Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.None);
            }
            return;
        }
        InterfaceManager.lmy(fileName);
    }
}
