/*
 * Writes images to a stream. In plain mode each AddFrame saves straight to the stream in the given
 * format. In animated mode each frame is encoded as a GIF in memory, and Close joins them into one
 * looping GIF. Callers add frames and then call Close once. The stream is flushed but never closed
 * here.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

/// <summary>
/// Writes the saved view as an image; an animated GIF gets one frame per buffer, each GIF frame
/// encoded on its own and joined with a looping header (GDI+ under Mono writes no multi-frame GIF).
/// </summary>
internal sealed class ImageEncoder
{
    /// <summary>
    /// GIF delays count hundredths of a second, so 50 means half a second per frame.
    /// </summary>
    private const int FrameDelay = 50;

    private readonly Stream stream;
    private readonly ImageFormat format;
    private readonly bool animated;
    private readonly List<byte[]> frames = new List<byte[]>();

    public ImageEncoder(Stream stream, ImageFormat format, bool animated)
    {
        this.stream = stream;
        this.format = format;
        this.animated = animated;
    }

    public void AddFrame(Image image)
    {
        if (!animated)
        {
            image.Save(stream, format);
            return;
        }
        using (MemoryStream frame = new MemoryStream())
        {
            image.Save(frame, ImageFormat.Gif);
            frames.Add(frame.ToArray());
        }
    }

    public void Close()
    {
        // When no animated frames were collected, Close only flushes.
        if (frames.Count > 0)
        {
            WriteAnimation();
        }
        stream.Flush();
    }

    private void WriteAnimation()
    {
        // The writer is not disposed, because disposing a BinaryWriter also closes the stream it
        // wraps.
        BinaryWriter writer = new BinaryWriter(stream);
        byte[] first = frames[0];
        writer.Write(System.Text.Encoding.ASCII.GetBytes("GIF89a"));
        writer.Write(first, 6, 4);
        // The header fields come from the first frame. The mask clears the global color table flag
        // and size bits, so every frame must carry its own table.
        writer.Write((byte)(first[10] & 0x70));
        writer.Write(first, 11, 2);
        writer.Write(new byte[] { 0x21, 0xFF, 0x0B });
        writer.Write(System.Text.Encoding.ASCII.GetBytes("NETSCAPE2.0"));
        writer.Write(new byte[] { 0x03, 0x01, 0x00, 0x00, 0x00 });
        foreach (byte[] gif in frames)
        {
            // Example: a packed byte of 0xF7 has the table bit set and low bits 7, so 3 << 8 gives
            // a 768-byte table, and blocks start at 13 + 768.
            int tableLength = (gif[10] & 0x80) != 0 ? 3 << ((gif[10] & 7) + 1) : 0;
            int position = 13 + tableLength;
            while (position < gif.Length && gif[position] != 0x3B)
            {
                if (gif[position] == 0x21)
                {
                    // Extension blocks in the source frames are dropped. Skipping the introducer
                    // and label bytes reaches their sub-blocks.
                    position = SkipSubBlocks(gif, position + 2);
                    continue;
                }
                writer.Write(new byte[] { 0x21, 0xF9, 0x04, 0x04, FrameDelay, 0x00, 0x00, 0x00 });
                writer.Write(gif, position, 9);
                byte packed = gif[position + 9];
                position += 10;
                // A frame that used its global table gets that table copied in as a local table,
                // because the written header has no global table.
                if ((packed & 0x80) == 0 && tableLength > 0)
                {
                    writer.Write((byte)(packed | 0x80 | (gif[10] & 7)));
                    writer.Write(gif, 13, tableLength);
                }
                else
                {
                    writer.Write(packed);
                    int localLength = (packed & 0x80) != 0 ? 3 << ((packed & 7) + 1) : 0;
                    writer.Write(gif, position, localLength);
                    position += localLength;
                }
                // The extra byte skipped before the sub-blocks is the image's code size byte. It
                // is copied along with the data.
                int end = SkipSubBlocks(gif, position + 1);
                writer.Write(gif, position, end - position);
                position = end;
            }
        }
        writer.Write((byte)0x3B);
        writer.Flush();
    }

    private static int SkipSubBlocks(byte[] gif, int position)
    {
        // Each length byte is followed by that many data bytes. For bytes 3, a, b, c, 0 the scan
        // moves to the 0 and returns the index just after it.
        while (gif[position] != 0)
        {
            position += gif[position] + 1;
        }
        return position + 1;
    }
}
