using System.IO;

/// <summary>
/// Reads a data file of the older (GarraRio 5) layout: its own header tag, then the data in the
/// legacy layout.
/// </summary>
internal sealed class Ps5FileReader : VelbebexFileLoaderBase
{
    private BinaryReader reader;

    public override FileType FileType
    {
        get { return _fileType; }
    }

    public override void Load(Stream stream)
    {
        reader = new BinaryReader(stream);
        if (!FileMagic.IsHeaderB(reader.ReadUInt32()))
        {
            throw new UnrecognisedFileTypeException();
        }
        _fileType = FileType.Basic;
        DataLoaderRegistry.Instance.LoadLegacy(stream, stream.Position);
    }

    public override void Dispose()
    {
        if (reader != null)
        {
            reader.Close();
        }
    }
}
