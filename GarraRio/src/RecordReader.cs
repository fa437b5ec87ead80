/*
 * Reads 32-bit integers from a stream through a BinaryReader and keeps the file format version it
 * was given. A read can either consume the value or only peek at it. Near the end of the stream it
 * reports the end and returns 0, without reading.
 */
using System.IO;

internal partial class RecordReader
{
    #region Creation and Initialization Code

    private BinaryReader reader;
    private readonly FileFormatVersion fileVersion;

    public RecordReader(Stream dataStream, FileFormatVersion FileVersion)
    {
        this.reader = new BinaryReader(dataStream);
        this.fileVersion = FileVersion;
    }

    #endregion

    #region Private Procedures and Functions

    private int ReadInt(bool consume)
    {
        bool unused;
        return ReadInt(consume, out unused);
    }

    /// <summary>
    /// Reads the next int; unless consume, the stream is left where it was. Past the end it gives 0.
    /// </summary>
    private int ReadInt(bool consume, out bool endOfStream)
    {
        Stream stream = reader.BaseStream;
        // Needs a stream with a known length. Example: Length 10 and Position 8 leave 2 bytes,
        // which is fewer than 4, so the method reports the end, returns 0 and leaves the position
        // at 8.
        endOfStream = stream.Length - stream.Position < sizeof(int);
        if (endOfStream)
            return 0;
        int value = reader.ReadInt32();
        if (!consume)
            stream.Seek(-sizeof(int), SeekOrigin.Current);
        return value;
    }

    #endregion

    #region Public Procedures and Functions

    [System.Runtime.CompilerServices.SpecialName]
    public int ReadInt()
    {
        // A return of 0 here cannot be told apart from a stored 0, because the end flag is
        // dropped.
        return ReadInt(true);
    }

    #endregion

}
