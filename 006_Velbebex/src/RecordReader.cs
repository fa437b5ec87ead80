using System.IO;

internal partial class RecordReader
{
    #region Creation and Initialization Code

    /// <summary>
    /// Reads from the caller's stream; the file version selects how records are interpreted.
    /// </summary>
    private BinaryReader reader;

    public RecordReader(Stream dataStream, FileFormatVersion FileVersion)
    {
        this.reader = new BinaryReader(dataStream);
        this.fileVersion = FileVersion;
    }

    #endregion

    #region Private Procedures and Functions

    /// <summary>
    /// Discards the second output of the two-argument overload.
    /// </summary>
    private int ReadInt(bool consume)
    {
        bool unused;
        return ReadInt(consume, out unused);
    }

    #endregion

    #region Public Procedures and Functions

    [System.Runtime.CompilerServices.SpecialName]
    public int ReadInt()
    {
        return ReadInt(true);
    }

    #endregion

}
