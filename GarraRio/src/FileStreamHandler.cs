using System;
using System.Collections.Generic;
using System.IO;
using Velbebex.Common.Dal;

/// <summary>
/// Writes a data file in the layout VelbebexFileReader reads: header and type tags, the file header
/// block, the data length, 64 reserved bytes, the data (frame count, then one block per capture), and
/// the block index closed by the footer.
/// </summary>
internal sealed class FileStreamHandler
{
    private readonly BinaryWriter writer;
    private readonly CompressedBlockStream blockStream = new CompressedBlockStream();
    private readonly List<long> blockOffsets = new List<long>();
    private readonly long lengthPosition;
    private readonly long dataStart;
    private readonly bool compress;

    public FileStreamHandler(Stream stream, FileType fileType, bool compress)
    {
        this.compress = compress;
        writer = new BinaryWriter(stream);
        FileMagic.WriteHeaderC(writer);
        if (fileType == FileType.Extended)
        {
            FileMagic.WriteHeaderB(writer);
        }
        else
        {
            FileMagic.WriteHeaderA(writer);
        }
        // The reader reads on after this block, so it is never compressed: GZip reads ahead.
        blockStream.WriteCompressedBlock(BitConverter.GetBytes(FileFormatVersion.Current), writer, false);
        lengthPosition = stream.Position;
        writer.Write(0L);
        writer.Write(new byte[64]);
        dataStart = stream.Position;
        writer.Write(0);
    }

    public void WriteCapture(CaptureData capture)
    {
        blockOffsets.Add(writer.BaseStream.Position - dataStart);
        MemoryStream frame = new MemoryStream();
        WriteFrame(new BinaryWriter(frame), capture);
        MemoryStream block = new MemoryStream();
        blockStream.WriteCompressedBlock(frame.ToArray(), new BinaryWriter(block), compress);
        writer.Write(block.Length);
        writer.Write(block.ToArray());
    }

    /// <summary>
    /// Writes the block index and footer, then the data length and frame count; leaves the stream open.
    /// </summary>
    public void Close()
    {
        Stream stream = writer.BaseStream;
        long dataEnd = stream.Position;
        writer.Write(blockOffsets.Count);
        foreach (long offset in blockOffsets)
        {
            writer.Write(offset);
        }
        FileMagic.WriteFooter(writer);
        long end = stream.Position;
        stream.Position = lengthPosition;
        writer.Write(dataEnd - dataStart);
        stream.Position = dataStart;
        writer.Write(blockOffsets.Count);
        stream.Position = end;
        writer.Flush();
    }

    /// <summary>
    /// Reads the captures of a data section: one length-prefixed block each in the current layout,
    /// plain frames in the legacy one.
    /// </summary>
    public static List<CaptureData> ReadCaptures(Stream stream, bool legacy)
    {
        BinaryReader reader = new BinaryReader(stream);
        CompressedBlockStream blocks = new CompressedBlockStream();
        int count = reader.ReadInt32();
        List<CaptureData> captures = new List<CaptureData>(count);
        for (int i = 0; i < count; i++)
        {
            BinaryReader frame = reader;
            if (!legacy)
            {
                BinaryReader block = new BinaryReader(new MemoryStream(reader.ReadBytes((int)reader.ReadInt64())));
                frame = new BinaryReader(new MemoryStream(blocks.ReadCompressedBlock(block)));
            }
            captures.Add(ReadFrame(frame));
        }
        return captures;
    }

    public static void WriteFrame(BinaryWriter frame, CaptureData capture)
    {
        frame.Write(capture.NumChannels);
        frame.Write(capture.GetSampleCount());
        frame.Write((int)capture.Type);
        frame.Write(capture.Indices == null ? 0u : capture.Indices.Minimum);
        frame.Write(capture.Indices == null ? 0u : capture.Indices.Maximum);
        frame.Write(capture.DownSampleRatio);
        frame.Write(capture.CaptureTime.ToBinary());
        for (int channel = 0; channel < capture.NumChannels; channel++)
        {
            float[] samples = capture.GetChannel(channel);
            frame.Write(samples == null ? -1 : samples.Length);
            if (samples != null)
            {
                byte[] bytes = new byte[samples.Length * sizeof(float)];
                Buffer.BlockCopy(samples, 0, bytes, 0, bytes.Length);
                frame.Write(bytes);
            }
        }
        frame.Write(capture.SampleSeconds);
    }

    private static CaptureData ReadFrame(BinaryReader frame)
    {
        float[][] channels = new float[frame.ReadInt32()][];
        uint sampleCount = frame.ReadUInt32();
        DataRequestType type = (DataRequestType)frame.ReadInt32();
        IndexRange indices = new IndexRange(frame.ReadUInt32(), frame.ReadUInt32());
        uint downSampleRatio = frame.ReadUInt32();
        DateTime captureTime = DateTime.FromBinary(frame.ReadInt64());
        for (int channel = 0; channel < channels.Length; channel++)
        {
            int length = frame.ReadInt32();
            if (length >= 0)
            {
                byte[] bytes = frame.ReadBytes(length * sizeof(float));
                if (bytes.Length < length * sizeof(float))
                {
                    throw new EndOfStreamException();
                }
                channels[channel] = new float[length];
                Buffer.BlockCopy(bytes, 0, channels[channel], 0, bytes.Length);
            }
        }
        CaptureData capture = new CaptureData(channels, sampleCount, type, indices, downSampleRatio, captureTime);
        // A frame saved before the interval was kept ends here: its interval is not known.
        capture.SampleSeconds = frame.BaseStream.Position < frame.BaseStream.Length ? frame.ReadDouble() : 0;
        return capture;
    }
}
