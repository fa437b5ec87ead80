using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;

/// <summary>
/// Writing the frames: a data file holds every saved buffer; the other types hold one buffer each
/// (numbered files when several are saved), except an animated GIF.
/// </summary>
internal partial class FileSaver
{
    private SavePreference savePreference;

    /// <summary>
    /// Writer of the data file layout.
    /// </summary>
    private FileStreamHandler dataWriter;

    public FileSaver(MessageCallback displayFileErrorMessage, InterfaceManager interfaceManager, ValueChangedHandler<bool> finishedCallback, ValueChangedHandler<float> progressCallback)
    {
        this.objectLock = new object();
        this.displayFileErrorMessage = displayFileErrorMessage;
        this.interfaceManager = interfaceManager;
        this.finishedCallback = finishedCallback;
        this.progressCallback = progressCallback;
    }

    /// <summary>
    /// Whether a GIF holds all the saved buffers as one animation.
    /// </summary>
    public bool Animated { get; set; }

    private void SaveFile(string fileName, FileType fileType, int captureIndex, int numFiles)
    {
        AcquisitionContext buffer = this.interfaceManager.ActiveWindow.CircularBuffer;
        bool allBuffers = this.savePreference == SavePreference.AllBuffers;
        this.frameIndex = allBuffers ? 0 : captureIndex;
        this.lastFrameIndex = allBuffers ? buffer.NumElements - 1 : captureIndex + numFiles - 1;
        this.progressTracker = new ProgressTracker(this.lastFrameIndex - this.frameIndex + 1);
        bool isImage = fileType == FileType.Png || fileType == FileType.Gif || fileType == FileType.Bmp;
        bool animated = this.Animated && fileType == FileType.Gif;
        this.OpenFileStreams(fileName);
        try
        {
            if (fileType == FileType.Settings)
            {
                SettingsStore.GetInstance().Save(this.fileStream);
                this.Finish();
                return;
            }
            if (fileType == FileType.Waveform || animated)
            {
                this.SaveAllFrames(fileType);
                return;
            }
            bool numbered = this.lastFrameIndex > this.frameIndex;
            if (numbered)
            {
                this.captureFileSet = new CaptureFileSet(this.lastFrameIndex - this.frameIndex + 1, fileName, Path.GetExtension(fileName).TrimStart('.'), true);
                this.captureFileSet.EnsureOpen();
            }
            SaveContext context = new SaveContext();
            context.owner = this;
            context.fileType = fileType;
            if (isImage)
            {
                if (!numbered)
                {
                    this.imageEncoder = new ImageEncoder(this.fileStream, FileTypeDetector.GetImageFormat(fileType), false);
                }
                context.SaveFirstFrame();
                this.CopyNextFrame(null, fileType);
            }
            else
            {
                context.SaveNextFrame();
            }
            this.CloseFileStreams(fileName, !numbered);
        }
        finally
        {
            this.CloseFileStreams(fileName, true);
        }
    }

    /// <summary>
    /// Writes every saved buffer into the one file: a data file, or the frames of an animated GIF.
    /// </summary>
    private void SaveAllFrames(FileType fileType)
    {
        if (fileType == FileType.Waveform)
        {
            this.dataWriter = new FileStreamHandler(this.fileStream, FileType.Extended, true);
        }
        else
        {
            this.imageEncoder = new ImageEncoder(this.fileStream, ImageFormat.Gif, true);
        }
        for (; this.frameIndex <= this.lastFrameIndex && !this.wasCancelled; this.frameIndex++)
        {
            if (this.dataWriter == null)
            {
                this.SaveImage(null, ImageFormat.Gif, true);
            }
            else
            {
                CaptureData capture = this.ReadFrame(this.frameIndex);
                if (capture != null)
                {
                    this.dataWriter.WriteCapture(capture);
                }
            }
            if (this.progressCallback != null)
            {
                this.progressTracker.Update(this.progressCallback);
            }
        }
        this.Finish();
    }

    /// <summary>
    /// Puts the written file in place: the temporary file replaces the one that existed. A cancelled
    /// save, or one written to numbered files, leaves no file of the name itself.
    /// </summary>
    private void CloseFileStreams(string fileName, bool keep)
    {
        lock (this.objectLock)
        {
            if (this.fileStream == null)
            {
                return;
            }
            keep &= !this.wasCancelled;
            this.fileStream.Close();
            this.fileStream = null;
            if (this.existingFileStream != null)
            {
                this.existingFileStream.Close();
                this.existingFileStream = null;
            }
            if (this.tempFileName != null)
            {
                if (keep)
                {
                    File.Copy(this.tempFileName, fileName, true);
                }
                File.Delete(this.tempFileName);
                this.tempFileName = null;
            }
            else if (!keep)
            {
                File.Delete(fileName);
            }
        }
    }

    /// <summary>
    /// Saves the buffer at the frame index into the stream (the file itself when null), then goes on
    /// to the next buffer.
    /// </summary>
    private void SaveData(Stream stream, FileType fileType)
    {
        if (fileType == FileType.Png || fileType == FileType.Gif || fileType == FileType.Bmp)
        {
            this.SaveImage(stream, FileTypeDetector.GetImageFormat(fileType), false);
        }
        else if (this.interfaceManager.ActiveWindow.CircularBuffer[this.frameIndex] != null)
        {
            this.interfaceManager.ActiveWindow.GetExporter().Export(stream ?? this.fileStream, fileType, this.interfaceManager.ActiveWindow.CircularBuffer[this.frameIndex].GetId());
        }
        this.CopyNextFrame(stream, fileType);
    }

    /// <summary>
    /// Renders the view of the buffer at the frame index as an image into the stream, or adds it to
    /// the encoder when the stream is null.
    /// </summary>
    private void SaveImage(Stream stream, ImageFormat format, bool isAnimatedType)
    {
        this.interfaceManager.ActiveWindow.CircularBuffer.Goto(this.frameIndex);
        ImageRenderer renderer = new ImageRenderer();
        this.interfaceManager.ActiveWindow.ExportImage(renderer);
        using (Image image = renderer.RenderToImage(format))
        {
            if (stream != null && !isAnimatedType)
            {
                image.Save(stream, format);
            }
            else
            {
                this.imageEncoder.AddFrame(image);
            }
        }
    }

    private void CopyNextFrame(Stream stream, FileType fileType)
    {
        FrameCopier copier = new FrameCopier();
        copier.owner = this;
        copier.stream = stream;
        copier.fileType = fileType;
        copier.CopyNextFrame();
    }

    /// <summary>
    /// Waits for the samples of one buffer; null when the slot holds none.
    /// </summary>
    private CaptureData ReadFrame(int index)
    {
        BufferElement element = this.interfaceManager.ActiveWindow.CircularBuffer[index];
        if (element == null)
        {
            return null;
        }
        CaptureData data = null;
        ManualResetEvent done = new ManualResetEvent(false);
        element.a(new SampleRequest((uint)element.GetSize()), delegate(CaptureSignature result)
        {
            data = result.a() as CaptureData;
            done.Set();
        }, false);
        done.WaitOne();
        return data;
    }

    private sealed partial class SaveContext
    {
        public FileType fileType;
    }

    private sealed partial class FrameCopier
    {
        public FileType fileType;
    }
}
