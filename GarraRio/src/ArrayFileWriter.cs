/*
 * Writes arrays of a value type to a file stream as raw bytes, staging them through one shared
 * buffer in chunks of at most 32768 bytes, and reads them back the same way. Write holds syncRoot,
 * optionally seeks to the start, and hands the array to WriteChunks, which copies each chunk into
 * the buffer and writes it; ReadArray mirrors this into a new array. Buffer.BlockCopy accepts only
 * arrays of primitive element types, so T must be one of those.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

partial class ArrayFileWriter<T> : IDisposable where T : struct
{
    private readonly System.IO.FileStream stream;
    /// <summary>
    /// Used by both reads and writes; its size matches the 32768-byte chunk limit in both loops.
    /// </summary>
    private readonly byte[] buffer = new byte[32768];
    private readonly object syncRoot = new object();
    private bool finished = false;
    private readonly string fileName;
    /// <summary>
    /// Counts elements, not bytes, added by every Write call with non-null data.
    /// </summary>
    private long length;
    private bool disposed = false;

    public ArrayFileWriter(System.IO.FileStream stream)
    {
        this.stream = stream;
        this.fileName = stream.Name;
        this.length = 0L;
    }

    public long Length { get { return length; } }
    public void Write(T[] data, bool rewind)
    {
        if (data != null)
        {
            lock (syncRoot)
            {
                length += data.Length;
                finished = false;
                if (rewind)
                {
                    stream.Position = 0L;
                }

                BinaryWriter writer = new BinaryWriter(this.stream);
                WriteChunks(data, writer);
            };
        }
    }

    private void WriteChunks(T[] data, System.IO.BinaryWriter writer)
    {
        // Example: 10000 floats give 40000 bytes, so one full 32768-byte chunk is written in the
        // loop and the remaining 7232 bytes by the tail call.
        int numBytesToWrite = data.Length * Marshal.SizeOf(typeof(T));
        int localOffset = 0;
        while (numBytesToWrite > 32768)
        {
            CopyAndWrite(data, localOffset, writer, 32768, this.buffer);
            localOffset += 32768;
            numBytesToWrite -= 32768;
        }
        if (numBytesToWrite > 0)
        {
            CopyAndWrite(data, localOffset, writer, numBytesToWrite, this.buffer);
        }
    }

    private static void CopyAndWrite(T[] data, int offset, BinaryWriter writer, int count, byte[] buffer)
    {
        // Offset and count are in bytes, as BlockCopy measures them, which is why callers advance
        // localOffset by 32768 per chunk.
        System.Buffer.BlockCopy(data, offset, buffer, 0, count);
        writer.Write(buffer, 0, count);
    }

    private T[] ReadArray(BinaryReader reader, int count)
    {
        T[] result = new T[count];

        int numBytesToRead = count * Marshal.SizeOf(typeof(T));
        int localOffset = 0;

        while (numBytesToRead > 32768)
        {
            ReadAndCopy(result, localOffset, reader, 32768, this.buffer);
            localOffset += 32768;
            numBytesToRead -= 32768;
        }

        if (numBytesToRead > 0)
        {
            ReadAndCopy(result, localOffset, reader, numBytesToRead, this.buffer);
        }

        return result;
    }

    private static void ReadAndCopy(T[] data, int offset, BinaryReader reader, int count, byte[] buffer)
    {
        reader.Read(buffer, 0, count);
        Buffer.BlockCopy(buffer, 0, data, offset, count);
    }

    private void DeleteFile()
    {
        File.Delete(this.fileName);
    }
}
