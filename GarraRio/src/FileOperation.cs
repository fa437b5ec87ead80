/// <summary> Base class for the operations on a range of buffers </summary>
abstract partial class FileOperation
{
    /// <summary> Name of the viewport </summary>
    protected string viewportName;

    /// <summary> Name of the source file </summary>
    protected string sourceFile;

    /// <summary> Index of the first buffer </summary>
    protected int initialBufferIndex;

    /// <summary> The number of files </summary>
    protected int numFiles;

    /// <summary> The range of buffers to use </summary>
    protected IIndexBuffer<int> bufferRange;

    /// <summary> Execute the command </summary>
    public abstract void Execute(InterfaceManager interfaceManager, bool fileLoaded);

    /// <summary> Write the completion message to the console </summary>
    protected void WriteCompletionMessage()
    {
        System.Console.WriteLine();
        ConsoleProgress.WriteLine(Velbebex.GarraRio.Properties.Resources.cZ() + " " + sourceFile + ".");
    }

    /// <summary> Show the progress for the source file </summary>
    protected virtual void OnSuccess()
    {
        ConsoleProgress.DrawProgressBar(sourceFile);
    }

    /// <summary> Constructor </summary>
    protected FileOperation()
    {
    }
}

/// <summary> An operation that cancels the current command </summary>
class CancelOperation : FileOperation
{
    /// <summary> Execute the command </summary>
    public override void Execute(InterfaceManager interfaceManager, bool fileLoaded)
    {
        interfaceManager.r(false);
        status = OperationStatus.Failed;
    }
}

/// <summary> The state that the operations share </summary>
abstract partial class FileOperation
{
    /// <summary> How far the operation has got </summary>
    protected OperationStatus status;

    /// <summary> How the result is saved </summary>
    protected SavePreference savePreference;
}
