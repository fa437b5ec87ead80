using System.Collections.Generic;
using System.IO;
using Velbebex.GarraRio.Gui;

/// <summary>
/// The loader's part in the data loaders: it takes the captures of the file it opened.
/// </summary>
internal partial class FileLoader
{
    /// <summary>
    /// The windows made for the loaded file, by window type.
    /// </summary>
    private readonly Dictionary<CaptureWindowType, IDocumentWindow> captureWindows = new Dictionary<CaptureWindowType, IDocumentWindow>();

    private List<CaptureData> captures;

    public FileLoader()
    {
        DataLoaderRegistry.Instance.Register(this.LoadCurrent, this.LoadLegacy);
    }

    /// <summary>
    /// The captures read from the file, in buffer order; null until a file is opened.
    /// </summary>
    public IList<CaptureData> Captures
    {
        get { return this.captures; }
    }

    private void LoadCurrent(Stream stream)
    {
        if (stream == this.fileStream)
        {
            this.captures = FileStreamHandler.ReadCaptures(stream, false);
        }
    }

    private void LoadLegacy(Stream stream)
    {
        if (stream == this.fileStream)
        {
            this.captures = FileStreamHandler.ReadCaptures(stream, true);
        }
    }
}
