/// <summary>
/// The load operation's run: the first call loads the source file, the call after the load prints
/// it and runs the next operation.
/// </summary>
partial class LoadFileOperation
{
    private bool loading;

    /// <summary> Execute the command </summary>
    public override void Execute(InterfaceManager interfaceManager, bool fileLoaded)
    {
        if (!loading)
        {
            loading = true;
            StartLoad(interfaceManager);
            return;
        }
        bool printed = false;
        if (fileLoaded && status == OperationStatus.InProgress)
        {
            Print(interfaceManager, ref printed);
        }
        if (printed)
        {
            OnSuccess();
            WriteCompletionMessage();
        }
        else
        {
            status = OperationStatus.Failed;
            ConsoleProgress.WriteWrapped(sourceFile + ": not printed", true);
        }
        interfaceManager.r(false);
    }

    /// <summary> Prints the loaded capture </summary>
    partial void Print(InterfaceManager interfaceManager, ref bool printed);
}
