using System;
using System.IO;
using ICSharpCode.SharpZipLib.GZip;

/// <summary>
/// Reads and writes optionally compressed data blocks.
/// </summary>
internal class CompressedBlockStream
{
    /// <summary>
    /// Reads a data block, decompressing it if needed.
    /// </summary>
    /// <param name="zipInput">Reader positioned at the block.</param>
    /// <returns>The uncompressed data.</returns>
    public byte[] ReadCompressedBlock(BinaryReader zipInput)
    {            
        // Read the compression flag and the uncompressed length
        int compressed = zipInput.ReadInt32();
        // Rejected when negative or above int.MaxValue, because the length sizes a single byte
        // array and is cast to int below.
        long uncompressedLength = zipInput.ReadInt64();
        if (uncompressedLength < 0 || uncompressedLength > int.MaxValue)
        {
            throw new IOException("Invalid data block length.");
        }

        int uncompressed = (int)uncompressedLength;

        // Seek to the end of the reserved 64 bytes
        zipInput.BaseStream.Seek(64, SeekOrigin.Current);

        byte[] data;
        // Any non-zero flag means compressed; the writer only ever writes 1 or 0.
        if (compressed != 0)
        {
            using (GZipInputStream inputStream = new GZipInputStream(zipInput.BaseStream))
            using (MemoryStream output = new MemoryStream())
            {
                // The GZip stream must not close the base stream, so the reader can go on reading
                // after this block.
                inputStream.IsStreamOwner = false;
                byte[] chunk = new byte[81920];
                int remaining = uncompressed;
                while (remaining > 0)
                {
                    // Never asks for more than the stated length, so it stops at the stated size
                    // even when the compressed data holds more.
                    int read = inputStream.Read(chunk, 0, Math.Min(chunk.Length, remaining));
                    if (read <= 0)
                    {
                        break;
                    }

                    output.Write(chunk, 0, read);
                    remaining -= read;
                }

                if (remaining > 0)
                {
                    throw new EndOfStreamException("Data block is shorter than its stated length.");
                }

                data = output.ToArray();
            }
        }
        else
        {
            Stream baseStream = zipInput.BaseStream;
            // The remaining length is checked before allocating, so a bogus length cannot force a
            // huge array on a seekable stream.
            if (baseStream.CanSeek && uncompressed > baseStream.Length - baseStream.Position)
            {
                throw new EndOfStreamException("Data block is shorter than its stated length.");
            }

            data = new byte[uncompressed];
            // ReadStream does not report a short read, so on a non-seekable stream a truncated
            // block leaves trailing zero bytes.
            ReadStream(baseStream, data, 0, uncompressed);
        }

        return data;
    }

    /// <summary>
    /// Writes a data block, compressing it if requested.
    /// </summary>
    /// <param name="uncompressedBuffer">Buffer containing the uncompressed file contents.</param>
    /// <param name="zipOutput">Binary writer to use for compression </param>
    /// <param name="compress">Whether to compress the data.</param>
    public void WriteCompressedBlock(byte[] uncompressedBuffer, BinaryWriter zipOutput, bool compress)
    {
        // Write whether compressed
        zipOutput.Write(compress ? 1 : 0);

        // Write the uncompressed length
        zipOutput.Write((long)uncompressedBuffer.Length);

        // Write to the reserved 64 bytes
        for (int j = 0; j < 8; j++)
        {
            zipOutput.Write((long)0);
        }

        if (compress)
        {
            // Disposing the GZip stream writes its trailer, but IsStreamOwner false leaves the
            // base stream open for later blocks.
            using (GZipOutputStream outputStream = new GZipOutputStream(zipOutput.BaseStream))
            {
                outputStream.IsStreamOwner = false;
                outputStream.Write(uncompressedBuffer, 0, uncompressedBuffer.Length);
            }
        }
        else
        {
            zipOutput.Write(uncompressedBuffer, 0, uncompressedBuffer.Length);
        }
    }

    /// <summary>
    /// Read the specified length of data from the input and write it to the buffer at the position.
    /// </summary>
    /// <param name="inputStream">Stream to read file from.</param>
    /// <param name="buffer">Buffer to write file contents into.</param>
    /// <param name="position">Position of the data to read. This value is incremented to be the end of the read section.</param>
    /// <param name="length">The length of the data to read.</param>
    private static void ReadStream(Stream inputStream, byte[] buffer, int position, int length)
    {
        // see how much was read
        int bytesReadAfter = inputStream.Read(buffer, position, length);
        // Loops because Stream.Read may return fewer bytes than asked; a return of 0 means the
        // stream ended early.
        while (bytesReadAfter != 0)
        {
            // Indicate where the read stream ended
            position += bytesReadAfter;

            // The length of the data is reduced by the amount read.
            length -= bytesReadAfter;
            if (length > 0)
            {
                bytesReadAfter = inputStream.Read(buffer, position, length);
            }
            else
            {
                bytesReadAfter = 0;
            }
        }
    }
}
