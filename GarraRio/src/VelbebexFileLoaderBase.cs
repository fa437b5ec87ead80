using System;
using System.IO;

/// <summary>
/// Base of the data file readers: reads a file from a stream and hands its data to the loaders.
/// </summary>
internal abstract class VelbebexFileLoaderBase : IDisposable
{
  protected FileType _fileType;
  protected FileHeader _fileHeader;

  public abstract FileType FileType { get; }

  public abstract void Load(Stream stream);

  public abstract void Dispose();

  protected struct FileHeader
  {
    public FileFormatVersion Format;
  }
}
