using System;
using System.IO;

/// <summary>
/// Reads a data file, identifies its type and passes its data to the registered loaders
/// </summary>
internal partial class VelbebexFileReader : VelbebexFileLoaderBase, IDisposable
{
  private BinaryReader _reader;
  private bool _isLoaded;
  private CompressedBlockStream _blockStream;
  private long _dataLength;
  private long _dataStart;
  private bool _disposed;

  /// <summary>
  /// Constructor
  /// </summary>
  public VelbebexFileReader()
  {
    _disposed = false;
  }

  ~VelbebexFileReader()
  {
    // Called from the finalizer with false so managed objects are not touched, since they may
    // already be finalized.
    Dispose(false);
  }

  /// <summary>
  /// Loads the data file
  /// </summary>
  /// <param name="stream">File stream to the data file</param>
  public override void Load(Stream stream)
  {
    _reader = new BinaryReader(stream);

    // Order matters: each step consumes the next bytes from the stream, first the header check,
    // then the type magic.
    ValidateHeader();
    ReadFileType();

    _blockStream = ReadBlockStream();

    _dataLength = _reader.ReadInt64();

    // Skip the reserved bytes
    _reader.BaseStream.Seek(64L, SeekOrigin.Current);   

    // The data section starts after the 64 reserved bytes; this position is the offset handed to
    // the loaders.
    _dataStart = _reader.BaseStream.Position;
    
    // Reading the index moves the stream, hence the reset to _dataStart afterwards.
    ReadBlockIndex();   

    // Restore the stream position
    _reader.BaseStream.Position = _dataStart;

    // Hand the data over to the loader matching the file version
    if (_fileHeader.Format.Version > 2)  
      DataLoaderRegistry.Instance.LoadCurrent(_reader.BaseStream, _dataStart);
    else
      DataLoaderRegistry.Instance.LoadLegacy(_reader.BaseStream, _dataStart);

    _isLoaded = true;
  }

  public override FileType FileType
  {
    get
    {
      return _fileType;
    }
  }

  /// <summary>
  /// Read the type of the file
  /// </summary>
  private void ReadFileType()
  {
    uint magic = _reader.ReadUInt32();

    if (FileMagic.IsHeaderC(magic))
    {
      _fileType = FileType.Extended;
      return;
    }

    if (FileMagic.IsHeaderA(magic))
    {
      _fileType = FileType.Basic;
      return;
    }

    // Any magic other than the two known headers is rejected before any data is read.
    throw new UnrecognisedFileTypeException();
  }

  /// <summary>
  /// Check the file header
  /// </summary>
  private void ValidateHeader()
  {
    FileMagic.ValidateHeader(_reader.ReadUInt32());
  }

  /// <summary>
  /// Implement Dispose with standard pattern.
  /// </summary>
  public override void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  private void Dispose(bool disposing)
  {
    // Repeated calls do nothing; only the reader is closed, which also closes the stream it wraps.
    if (!_disposed)
    {
      if (disposing)
      {
        if (_reader != null)
        {
          _reader.Close();
        }
      }
      _disposed = true;
    }
  }
}
