using System.Collections.Generic;

/// <summary>
/// This class controls a file loading operation and allows it to be cancelled.
/// </summary>
internal class FileLoadController
{
    /// <summary>
    /// Callback receiving the loaded windows.
    /// </summary>
    private ValueChangedHandler<ICollection<IDocumentWindow>> windowsLoaded;

    /// <summary>
    /// File type-specific error message delegate
    /// </summary>
    private readonly MessageCallback displayFileErrorMessage;

    /// <summary>
    /// The capture window creator.
    /// </summary>
    private readonly CaptureWindowContextMenu captureWindowCreator;

    /// <summary>
    /// Interface manager delegate
    /// </summary>
    private readonly InterfaceManager interfaceManager;

    /// <summary>
    /// Whether the class has finished its IO operations.
    /// </summary>
    private bool hasFinished;

    /// <summary>
    /// The file loader.
    /// </summary>
    private FileLoader fileLoader;

    /// <summary>
    /// Whether the file IO operation was cancelled.
    /// </summary>
    private bool wasCancelled;

    /// <summary>
    /// Locks access to this instance.
    /// </summary>
    private object objectLock = new object();

    /// <summary>
    /// Initialises a new instance of the FileLoadController class.
    /// </summary>
    /// <param name="fileErrorMessage">
    /// The file error message.
    /// </param>
    /// <param name="captureWindowCreator">
    /// The capture window creator.
    /// </param>
    /// <param name="interfaceManager">
    /// The interface Manager.
    /// </param>
    /// <param name="mainFileLoader">
    /// The file loader.
    /// </param>
    public FileLoadController(MessageCallback fileErrorMessage, CaptureWindowContextMenu captureWindowCreator, InterfaceManager interfaceManager, FileLoader mainFileLoader)
    {
        // None of the arguments is checked for null; Cancel and Close tolerate a null loader, but
        // FilePath does not.
        this.displayFileErrorMessage = fileErrorMessage;
        this.captureWindowCreator = captureWindowCreator;
        this.interfaceManager = interfaceManager;
        this.fileLoader = mainFileLoader;
    }

    /// <summary>
    /// Releases unmanaged resources.
    /// </summary>
    public void Close()
    {
        this.InternalFreeResources();
    }

    /// <summary>
    /// Gets a value indicating whether this instance has finished.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance has finished; otherwise, <c>false</c>.
    /// </value>
    public bool HasFinished
    {
        get { return this.hasFinished; }
    }

    /// <summary>
    /// Cancels this instance.
    /// </summary>
    /// <remarks>Sets IsCancelRequested to be true.</remarks>
    public void Cancel()
    {
        // The flag and the loader's own cancel are set under one lock, so IsCancelRequested never
        // reports true before the loader has been told.
        lock (this.objectLock)
        {
            this.wasCancelled = true;
            if (this.fileLoader != null)
            {
                this.fileLoader.Cancel();
            }
        }
    }

    /// <summary>
    /// Gets a value indicating whether the file IO operation was cancelled.
    /// </summary>
    /// <value>
    /// <c>true</c> if the file IO operation was cancelled; otherwise, <c>false</c>.
    /// </value>
    public bool IsCancelRequested
    {
        get
        {
            lock (this.objectLock)
            {
                return this.wasCancelled;
            }
        }
    }

    /// <summary>
    /// Gets the path of the file being loaded.
    /// </summary>
    public string FilePath
    {
        get
        {
            // Throws if the controller was built with a null loader; Cancel and Close check for
            // null but this getter does not.
            return this.fileLoader.FileName;
        }
    }

    /// <summary>
    /// Disposes the loader but keeps the reference, so a later Cancel still reaches the disposed
    /// loader.
    /// </summary>
    private void InternalFreeResources()
    {
        if (this.fileLoader != null)
            this.fileLoader.Dispose();
    }
}
