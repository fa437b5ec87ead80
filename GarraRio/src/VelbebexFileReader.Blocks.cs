using System.IO;

/// <summary>
/// The block stream (file header) and block index sections of a data file.
/// </summary>
internal partial class VelbebexFileReader
{
  /// <summary>
  /// Reads the file header block, which holds the layout version.
  /// </summary>
  private CompressedBlockStream ReadBlockStream()
  {
    CompressedBlockStream blockStream = new CompressedBlockStream();
    _fileHeader.Format = new FileFormatVersion(new BinaryReader(new MemoryStream(blockStream.ReadCompressedBlock(_reader))).ReadInt32());
    return blockStream;
  }

  /// <summary>
  /// Reads the index after the data: one offset per block, then the footer; a truncated file fails here.
  /// </summary>
  private void ReadBlockIndex()
  {
    _reader.BaseStream.Position = _dataStart + _dataLength;
    int count = _reader.ReadInt32();
    for (int i = 0; i < count; i++)
    {
      if (_reader.ReadInt64() >= _dataLength)
        throw new UnrecognisedFileTypeException();
    }
    FileMagic.ValidateFooter(_reader.ReadUInt32());
  }
}
