using System.IO;

/// <summary>
/// Exception flagging an unrecognised file type.
/// </summary>
internal class UnrecognisedFileTypeException : IOException
{
    /// <summary>
    /// Initialises a new instance of the UnrecognisedFileTypeException class.
    /// </summary>
    /// <param name="message">Details of the exception's cause.</param>
    public UnrecognisedFileTypeException(string message)
        : base("Unrecognised File Type: " + message)
    {
    }

    /// <summary>
    /// Initialises a new instance of the UnrecognisedFileTypeException class.
    /// </summary>
    public UnrecognisedFileTypeException()
        : base("Unrecognised file type")
    {
    }
}
