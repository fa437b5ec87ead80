/*
 * Abstract base for a generic buffered stream: subclasses expose a Stream and a BinaryReader over
 * it, take arrays of T through Write, and release resources in Dispose.
 */
using System.IO;

internal abstract class BufferedStreamBase<T>
{
    #region Public Properties
    public abstract BinaryReader Reader { get; }

    public abstract Stream Stream { get; }
    #endregion Public Properties

    #region Constructors
    protected BufferedStreamBase()
    {

    }
    #endregion Constructors
    #region Methods
    public abstract void Write(T[] data, bool resetStream);
    public abstract void Dispose();

    #endregion Methods
}
