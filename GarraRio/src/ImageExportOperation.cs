using System.IO;

/// <summary>
/// The export operation's run: the first call loads the source file, the call after the load
/// writes the destination file and runs the next operation.
/// </summary>
partial class ImageExportOperation
{
    private readonly QuietMode quietMode;
    private bool loading;

    /// <summary> Execute the command </summary>
    public override void Execute(InterfaceManager interfaceManager, bool fileLoaded)
    {
        if (!loading)
        {
            loading = true;
            StartExport(interfaceManager);
            return;
        }
        bool exported = false;
        if (fileLoaded && status == OperationStatus.InProgress)
        {
            WriteFileTypeMessage();
            Export(interfaceManager, ref exported);
        }
        if (exported)
        {
            OnSuccess();
            WriteCompletionMessage();
        }
        else
        {
            status = OperationStatus.Failed;
            ConsoleProgress.WriteWrapped(sourceFile + ": not converted", true);
        }
        interfaceManager.r(false);
    }

    /// <summary> Writes the loaded capture to destinationFile </summary>
    partial void Export(InterfaceManager interfaceManager, ref bool exported);

    /// <summary>
    /// Names the destination file: the source's name with the destination type, in the destination
    /// folder (the source's own folder when none is given), or the destination file itself.
    /// </summary>
    private bool HandleFileName()
    {
        if (string.IsNullOrEmpty(destinationFileType))
        {
            return false;
        }
        if (!destinationIsFolder && !string.IsNullOrEmpty(destinationFolder))
        {
            destinationFile = destinationFolder;
            return true;
        }
        string folder = string.IsNullOrEmpty(destinationFolder) ? Path.GetDirectoryName(sourceFile) : destinationFolder;
        destinationFile = Path.Combine(folder, Path.GetFileNameWithoutExtension(sourceFile) + "." + destinationFileType);
        return true;
    }
}
