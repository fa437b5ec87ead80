using System.IO;

/// <summary>
/// Reads and checks the tags that identify file sections.
/// </summary>
internal class FileMagic
{
    /// <summary>
    /// Throws an error if the tag is not the expected header.
    /// </summary>
    /// <param name="tag">The tag read from the file.</param>
    /// <exception cref="UnrecognisedFileTypeException">Thrown when the tag does not match.</exception>
    public static void ValidateHeader(uint tag)
    {
        // Header checks throw UnrecognisedFileTypeException, which FileLoader catches to retry
        // with the older format reader.
        if (1146574666u != tag)
        {
            throw new UnrecognisedFileTypeException();
        }
    }

    /// <summary>
    /// Whether the tag is header A.
    /// </summary>
    /// <param name="tag">The tag read from the file.</param>
    /// <returns>Whether the tag matches.</returns>
    public static bool IsHeaderA(uint tag)
    {
        return 2662557822u == tag;
    }

    /// <summary>
    /// Whether the tag is header B.
    /// </summary>
    /// <param name="tag">The tag read from the file.</param>
    /// <returns>Whether the tag matches.</returns>
    public static bool IsHeaderB(uint tag)
    {
        return 4027038225u == tag;
    }

    /// <summary>
    /// Whether the tag is header C.
    /// </summary>
    /// <param name="tag">The tag read from the file.</param>
    /// <returns>Whether the tag matches.</returns>
    public static bool IsHeaderC(uint tag)
    {
        return 77309411u == tag;
    }

    /// <summary>
    /// Writes header A.
    /// </summary>
    /// <param name="writer">Binary writer to write the tag to.</param>
    public static void WriteHeaderA(BinaryWriter writer)
    {
        writer.Write(2662557822u);
    }

    /// <summary>
    /// Writes header B.
    /// </summary>
    /// <param name="writer">Binary writer to write the tag to.</param>
    public static void WriteHeaderB(BinaryWriter writer)
    {
        // WriteHeaderB writes the value IsHeaderC accepts, and WriteHeaderD writes the value
        // IsHeaderB accepts; writer and reader names do not pair up by letter.
        writer.Write(77309411u);
    }

    /// <summary>
    /// Writes header C.
    /// </summary>
    /// <param name="writer">Binary writer to write the tag to.</param>
    public static void WriteHeaderC(BinaryWriter writer)
    {
        // WriteHeaderC writes the value ValidateHeader requires.
        writer.Write(1146574666u);
    }

    /// <summary>
    /// Writes header D.
    /// </summary>
    /// <param name="writer">Binary writer to write the tag to.</param>
    public static void WriteHeaderD(BinaryWriter writer)
    {
        writer.Write(4027038225u);
    }

    /// <summary>
    /// Throws an error if the tag is not the expected footer.
    /// </summary>
    /// <param name="tag">The tag read from the file.</param>
    /// <exception cref="UnrecognisedFileTypeException">Thrown when the tag does not match.</exception>
    public static void ValidateFooter(uint tag)
    {
        if (1172567387u != tag)
        {
            throw new UnrecognisedFileTypeException();
        }
    }

    /// <summary>
    /// Writes the footer.
    /// </summary>
    /// <param name="writer">Binary writer to write the tag to.</param>
    public static void WriteFooter(BinaryWriter writer)
    {
        writer.Write(1172567387u);
    }
}
