using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Velbebex.GarraRio.Gui;

/// <summary>
/// Opens GarraRio 6 files, falling back to GarraRio 5 files.
/// </summary>
internal partial class FileLoader : IDisposable
{
    /// <summary>
    /// The reader for the file being loaded.
    /// </summary>
    private VelbebexFileLoaderBase fileReader;

    /// <summary>
    /// Whether this instance has been disposed of.
    /// </summary>
    private bool isDisposed;

    /// <summary>
    /// Whether the loading operation is cancelled.
    /// </summary>
    private bool loadingCancelled;

    /// <summary>
    /// The window currently loading.
    /// </summary>
    private IDocumentWindow mainExperimentLoader;

    /// <summary>
    /// The extract window type.
    /// </summary>
    private CaptureWindowType extractWindowType;

    /// <summary>
    /// Collection of values extracted from capture window.
    /// </summary>
    private Dictionary<CaptureWindowType, IDocumentWindow> extractCaptureWindows;

    /// <summary>
    /// Locks access to this instance.
    /// </summary>
    private object mainFileLoaderLock = new object();

    /// <summary>
    /// File stream used for the file being loaded.
    /// </summary>
    private Stream fileStream;

    /// <summary>
    /// Whether an attempt was made to open the file.
    /// </summary>
    private bool isAttemptToOpenPs6File;

    /// <summary>
    /// Name of file being loaded.
    /// </summary>
    private string nameofFileLoading;

    /// <summary>
    /// The capture window.
    /// </summary>
    private CaptureWindow2 captureWindow;

    /// <summary>
    /// Gets the capture window.
    /// </summary>
    /// <value>
    /// The capture window.
    /// </value>
    public CaptureWindow2 CaptureWindow
    {
        get
        {
            return this.captureWindow;
        }
    }

    /// <summary>
    /// Finalizes an instance of the <see cref="FileLoader" /> class.
    /// </summary>
    ~FileLoader()
    {
        this.Dispose(false);
    }

    /// <summary>
    /// Opens the specified file.
    /// </summary>
    /// <param name="fileName">Name of file to open.</param>
    /// <returns>Whether this worked.</returns>
    public bool Open(string fileName)
    {
        // Dispose closes the reader and stream only when this flag is set, so a loader that never
        // had Open called releases nothing.
        this.isAttemptToOpenPs6File = true;

        // The file is opened before the try, so a missing or locked file throws to the caller
        // instead of falling back to the older format.
        this.fileStream = File.OpenRead(fileName);
        this.nameofFileLoading = fileName;
        UserFileSession.LastFilePath = fileName;

        lock (this.mainFileLoaderLock)
        {
            this.loadingCancelled = false;
        }

        try
        {
            Log.Write(TraceLevel.Info, string.Format(CultureInfo.CurrentCulture, "Attempting to open PS6 File, {0}", fileName));
            this.fileReader = new VelbebexFileReader();
            this.fileReader.Load(this.fileStream);
            return true;
        }
        catch (UnrecognisedFileTypeException)
        {
            // The first reader has already consumed part of the stream, so it is rewound before
            // the older format reader starts at the first byte.
            this.fileStream.Position = 0;
            Log.Write(TraceLevel.Info, string.Format(CultureInfo.CurrentCulture, "Attempting to open PS5 File, {0}", fileName));
            this.fileReader = new Ps5FileReader();
            // If the older format reader also rejects the file, its exception propagates; Open
            // never returns false.
            this.fileReader.Load(this.fileStream);
            return true;
        }
    }

    /// <summary>
    /// Gets the name of the file being loaded.
    /// </summary>
    /// <value>
    /// The name of the file being loaded.
    /// </value>
    public string FileName
    {
        get
        {
            return this.nameofFileLoading;
        }
    }

    /// <summary>
    /// Gets the type of the file.
    /// </summary>
    /// <value>
    /// The type of the file.
    /// </value>
    public FileType FileType
    {
        get
        {
            // Throws until Open has succeeded, because fileReader is assigned only there.
            return this.fileReader.FileType;
        }
    }

    /// <summary>
    /// Gets the extract capture windows.
    /// </summary>
    /// <value>
    /// Collection of capture windows.
    /// </value>
    public ICollection<IDocumentWindow> ExtractCaptureWindows
    {
        get
        {
            // Throws if no windows have been extracted, because the dictionary is never created in
            // this class.
            return this.extractCaptureWindows.Values;
        }
    }

    /// <summary>
    /// Gets the type of the extract capture window.
    /// </summary>
    /// <value>
    /// The type of the extract capture window.
    /// </value>
    public CaptureWindowType ExtractCaptureWindowType
    {
        get
        {
            return this.extractWindowType;
        }
    }

    /// <summary>
    /// Gets the capture windows.
    /// </summary>
    /// <value>
    /// Collection of capture windows.
    /// </value>
    public ICollection<IDocumentWindow> ChannelValues
    {
        get
        {
            return this.captureWindows.Values;
        }
    }

    /// <summary>
    /// Releases unmanaged resources.
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);

        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Dispose worker object called by <see cref="Dispose()"/> and Finaliser. 
    /// </summary>
    /// <param name="isDisposing">Whether disposing.</param>
    private void Dispose(bool isDisposing)
    {
        // Safe to call more than once; only the first call releases anything.
        if (!this.isDisposed)
        {
            // The finaliser passes false, so a finaliser never touches managed objects that may
            // already have been finalised.
            if (isDisposing)
            {
                DataLoaderRegistry.Instance.Unregister(this.LoadCurrent, this.LoadLegacy);
                if (this.isAttemptToOpenPs6File)
                {
                    if (this.fileReader != null)
                    {
                        this.fileReader.Dispose();
                    }

                    if (this.fileStream != null)
                    {
                        this.fileStream.Close();
                        this.fileStream.Dispose();
                    }
                }

                this.fileStream = null;
            }

            this.isDisposed = true;
        }
    }

    /// <summary>
    /// Cancels the loading operation.
    /// </summary>
    public void Cancel()
    {
        lock (this.mainFileLoaderLock)
        {
            this.loadingCancelled = true;
            if (this.mainExperimentLoader != null)
            {
                // The reference is cleared after cancelling, so a second Cancel does not cancel
                // the same window again.
                this.mainExperimentLoader.IoCancel();
                this.mainExperimentLoader = null;
            }
        }
    }
}
