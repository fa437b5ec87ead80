/// <summary>
/// The hub's console half: the command line's file operations, run one at a time.
/// </summary>
internal partial class InterfaceManager
{
    /// <summary> The console operation that runs </summary>
    private FileOperation operation;

    /// <summary>
    /// Ends the console operation that runs and executes the next one queued; fileLoaded tells it
    /// whether a file is loaded for it.
    /// </summary>
    public void r(bool fileLoaded)
    {
        operation = ConsoleProgress.messageQueue.Count > 0 ? ConsoleProgress.messageQueue.Dequeue() : null;
        if (operation != null)
        {
            operation.Execute(this, fileLoaded);
        }
    }

    /// <summary> A file could not be written: the console operation fails and the next one runs </summary>
    public void NotifyFileError()
    {
        r(false);
    }

    /// <summary>
    /// Loads a data file into new windows; the console operation that asked for it then runs on with
    /// the file loaded (or not, when the load failed).
    /// </summary>
    public void lmy(string fileName)
    {
        bool loaded = false;
        LoadFile(fileName, ref loaded);
        if (operation != null)
        {
            operation.Execute(this, loaded);
        }
    }

    partial void LoadFile(string fileName, ref bool loaded);
}
