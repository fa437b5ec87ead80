using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Threading;
using Velbebex.GarraRio.Properties;

/// <summary>
/// This class writes settings, data and image files.
/// </summary>
internal partial class FileSaver
{
    /// <summary>
    /// Locks access to this instance.
    /// </summary>
    private readonly object objectLock;

    /// <summary>
    /// File type-specific error message delegate
    /// </summary>
    private readonly MessageCallback displayFileErrorMessage;

    /// <summary>
    /// Interface manager delegate
    /// </summary>
    private readonly InterfaceManager interfaceManager;

    /// <summary>
    /// Whether the file has been saved.
    /// </summary>
    private bool isSaved;

    /// <summary>
    /// File stream being written.
    /// </summary>
    private FileStream fileStream;

    /// <summary>
    /// Object that handles the file stream.
    /// </summary>
    private FileStreamHandler fileStreamHandler;

    /// <summary>
    /// The set of capture files being written.
    /// </summary>
    private CaptureFileSet captureFileSet;

    /// <summary>
    /// Stream of the file that already exists at the target path.
    /// </summary>
    private Stream existingFileStream;

    /// <summary>
    /// Name of the temporary file written instead of an existing file.
    /// </summary>
    private string tempFileName;

    /// <summary>
    /// Data index.
    /// </summary>
    private int dataIndex;

    /// <summary>
    /// Whether the save operation was cancelled.
    /// </summary>
    private bool wasCancelled;

    /// <summary>
    /// The image encoder.
    /// </summary>
    private ImageEncoder imageEncoder;

    /// <summary>
    /// The progress tracker.
    /// </summary>
    private ProgressTracker progressTracker;

    /// <summary>
    /// Index of the frame being written.
    /// </summary>
    private int frameIndex;

    /// <summary>
    /// Index of the last frame to write.
    /// </summary>
    private int lastFrameIndex;

    /// <summary>
    /// Method to invoke when the save operation has finished.
    /// </summary>
    private ValueChangedHandler<bool> finishedCallback;

    /// <summary>
    /// Method to invoke when the progress changes.
    /// </summary>
    private ValueChangedHandler<float> progressCallback;

    /// <summary>
    /// Saves the specified file.
    /// </summary>
    /// <param name="fileName">Name of the file to save.</param>
    /// <param name="fileType">Type of the file.</param>
    /// <param name="preference">The save preference.</param>
    /// <param name="captureIndex">The capture index.</param>
    /// <param name="numFiles">The number of buffers saved from the capture index.</param>
    public void Save(string fileName, FileType fileType, SavePreference preference, int captureIndex, int numFiles = 1)
    {
        lock (this.objectLock)
        {
            // The UI culture is forced to en-US while saving and put back afterwards, so anything
            // written during the save uses US formatting whatever the user's language.
            CultureInfo previousCulture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            try
            {
                this.wasCancelled = false;
                this.savePreference = preference;
                this.isSaved = false;
                // isSaved stays false if SaveFile throws, so IsSaved reports only a save that ran
                // to completion.
                this.SaveFile(fileName, fileType, captureIndex, numFiles);
                this.isSaved = true;
            }
            catch (IOException exception)
            {
                // Only IOException is caught; other exceptions leave the lock and skip the culture
                // restore below, because the restore is not in a finally block.
                if (this.displayFileErrorMessage != null)
                {
                    FileInfo file = new FileInfo(fileName);
                    // Without a GUI the error is written to the console and the interface manager
                    // is notified; with a GUI the exception text is shown in a message after two
                    // line breaks.
                    if (!AppHost.IsGuiMode)
                    {
                        ConsoleProgress.WriteLine(string.Format(Resources.FileSaveError, file.Name));
                        if (this.interfaceManager != null)
                        {
                            this.interfaceManager.NotifyFileError();
                        }
                    }
                    else
                    {
                        this.displayFileErrorMessage(string.Format(Resources.FileSaveError, file.Name) + "\r\n\r\n" + exception.Message);
                    }
                }
            }

            Thread.CurrentThread.CurrentUICulture = previousCulture;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the file has been saved.
    /// </summary>
    public bool IsSaved
    {
        get
        {
            lock (this.objectLock)
            {
                return this.isSaved;
            }
        }
    }

    /// <summary>
    /// Opens the streams needed to write the specified file.
    /// </summary>
    /// <param name="fileName">Name of the file to write.</param>
    private void OpenFileStreams(string fileName)
    {
        lock (this.objectLock)
        {
            UserFileSession.LastFilePath = fileName;
            this.existingFileStream = null;
            this.tempFileName = null;
            // When the target already exists, the data is written to a temporary file and the
            // existing file is held open read-only with no sharing, so the original stays
            // untouched while the new content is written.
            if (File.Exists(fileName))
            {
                // An active probe stream from the session, when present, is used in place of
                // opening the existing file.
                this.existingFileStream = UserFileSession.ActiveProbe ?? File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
                this.tempFileName = Path.GetTempFileName();
                this.fileStream = File.Open(this.tempFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
            }
            else
            {
                this.fileStream = File.Open(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
            }
        }
    }

    /// <summary>
    /// Cancels the save operation.
    /// </summary>
    public void Cancel()
    {
        lock (this.objectLock)
        {
            this.wasCancelled = true;
            // The current path is reset so a cancelled save is not recorded as the file's path.
            UserFileSession.ResetCurrentFilePath();
            // The window is told to stop its IO only when a file stream has been opened, meaning a
            // save is under way.
            if (this.fileStream != null && this.interfaceManager != null && this.interfaceManager.ActiveWindow != null)
            {
                this.interfaceManager.ActiveWindow.IoCancel();
            }

            if (this.captureFileSet != null)
            {
                this.captureFileSet.CloseFiles();
            }
        }
    }

    /// <summary>
    /// Releases the writers and reports that the operation has finished.
    /// </summary>
    private void Finish()
    {
        // Each writer is closed and its field cleared under the lock, so a second call finds nulls
        // and closes nothing twice.
        lock (this.objectLock)
        {
            if (this.captureFileSet != null)
            {
                this.captureFileSet.CloseFiles();
            }

            this.captureFileSet = null;
            if (this.dataWriter != null)
            {
                this.dataWriter.Close();
            }

            this.dataWriter = null;
            if (this.imageEncoder != null)
            {
                this.imageEncoder.Close();
            }

            this.imageEncoder = null;
            if (this.progressTracker != null)
            {
                this.progressTracker.Dispose();
            }

            this.progressTracker = null;
        }

        // The callback runs outside the lock, so a handler that calls back into the saver cannot
        // deadlock on objectLock.
        if (this.finishedCallback != null)
        {
            this.finishedCallback(this.wasCancelled);
        }
    }

    /// <summary>
    /// Saves the first and the following frames of a file.
    /// </summary>
    private sealed partial class SaveContext
    {
        /// <summary>
        /// The owning saver.
        /// </summary>
        public FileSaver owner;

        /// <summary>
        /// Whether the image type is animated.
        /// </summary>
        public bool isAnimatedType;

        /// <summary>
        /// Saves the first frame as an image.
        /// </summary>
        public void SaveFirstFrame()
        {
            // With no capture file set, a null stream is passed, so the image is written without a
            // per-frame capture file.
            this.owner.SaveImage(this.owner.captureFileSet == null ? null : this.owner.captureFileSet.NextStream(false), FileTypeDetector.GetImageFormat(this.fileType), this.isAnimatedType);
        }

        /// <summary>
        /// Saves the next frame as data.
        /// </summary>
        public void SaveNextFrame()
        {
            this.owner.SaveData(this.owner.captureFileSet == null ? null : this.owner.captureFileSet.NextStream(true), this.fileType);
        }
    }

    /// <summary>
    /// Moves on to the next stored frame and saves it.
    /// </summary>
    private sealed partial class FrameCopier
    {
        /// <summary>
        /// The owning saver.
        /// </summary>
        public FileSaver owner;

        /// <summary>
        /// The stream being written.
        /// </summary>
        public Stream stream;

        /// <summary>
        /// Copies the next frame held in the buffer.
        /// </summary>
        public void CopyNextFrame()
        {
            lock (this.owner.objectLock)
            {
                // Advances past buffer slots that hold no frame, so empty slots are skipped rather
                // than saved. Example: when the last frame index is 5 and slots 3 and 4 are empty,
                // stepping from 2 lands on 5.
                do
                {
                    this.owner.frameIndex++;
                }
                while (this.owner.frameIndex <= this.owner.lastFrameIndex && this.owner.interfaceManager.ActiveWindow.CircularBuffer.GetElement(this.owner.interfaceManager.ActiveWindow.CircularBuffer[this.owner.frameIndex].GetId()) == null);

                // Progress is reported once per frame reached, even when empty slots were skipped
                // on the way.
                if (this.owner.progressCallback != null)
                {
                    this.owner.progressTracker.Update(this.owner.progressCallback);
                }
            }

            lock (this.owner.objectLock)
            {
                // The index passes the last frame when no stored frame remains, and that ends the
                // save just as a cancel does.
                if (this.owner.frameIndex > this.owner.lastFrameIndex || this.owner.wasCancelled)
                {
                    this.owner.Finish();
                }
                else
                {
                    // Unlike SaveNextFrame, this assumes a capture file set exists and throws if
                    // it is null.
                    this.owner.SaveData(this.owner.captureFileSet.NextStream(true), this.fileType);
                }
            }
        }
    }

    /// <summary>
    /// Saves an image to a stream.
    /// </summary>
    private sealed class AnimationSaveContext
    {
        /// <summary>
        /// The owning saver.
        /// </summary>
        public FileSaver owner;

        /// <summary>
        /// The stream to write.
        /// </summary>
        public Stream stream;

        /// <summary>
        /// The image format.
        /// </summary>
        public ImageFormat format;

        /// <summary>
        /// Whether the image type is animated.
        /// </summary>
        public bool isAnimatedType;

        /// <summary>
        /// Saves the image.
        /// </summary>
        public void Run()
        {
            this.owner.SaveImage(this.stream, this.format, this.isAnimatedType);
        }
    }
}
