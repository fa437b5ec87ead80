/*
 * Exports channel samples as binary data to a stream, with one nested BinaryChannelWriter per
 * channel doing the writes. Each writer keeps two stream offsets of its own: where its header sits
 * and where its next samples go. Write seeks to the data offset, writes, records the new data
 * offset and then moves the stream back to the header offset, so the stream is left at the header
 * offset after every Write.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal partial class BinarySampleExporter : IResultExporter
{
    private readonly Stream stream;
    private readonly Channel2[] channels;
    private readonly Dictionary<Channel2, BinaryChannelWriter> writers = new Dictionary<Channel2, BinaryChannelWriter>();
    private bool started;
    private readonly int numSamples;

    internal BinarySampleExporter(Stream stream, Channel2[] channels, int numSamples)
    {
        this.stream = stream;
        this.channels = channels;
        this.numSamples = numSamples;
    }

    public int MaxExportSamples
    {
        get
        {
            // Constant -1, independent of the numSamples passed to the constructor.
            return -1;
        }
    }

    internal partial class BinaryChannelWriter
    {
        private long headerPosition;
        private long dataPosition;
        private long samplesWritten;
        private long elementSize;
        internal readonly char[] header;
        private readonly int version;
        private readonly int channelNumber;
        private readonly int sampleCount;
        public readonly int Stride;
        private Stream stream;
        private BinaryWriter writer;

        public void Write(Array samples, long offset, long count)
        {
            // Seek to where the previous Write stopped. The stream is parked at headerPosition
            // between calls, so writing without this seek would overwrite the bytes at the header
            // offset.
            this.stream.Position = this.dataPosition;
            // samples must hold at least one element, because GetValue(0) throws
            // IndexOutOfRangeException on an empty array. Only the runtime type of that first
            // element is compared with the Type from a().
            if (samples.GetValue(0).GetType() == this.a())
            {
                // offset and count are scaled by elementSize and cast to int: offset 10 and count
                // 100 with elementSize 4 pass 40 and 400.
                this.hbf.a(samples, (int) (offset * this.elementSize), (int) (count * this.elementSize));
            }
            else
            {
                // An array of another element type is first copied by ConvertArray into a new
                // array of the Type from a().
                this.hbf.a(this.ConvertArray(samples), (int) (offset * this.elementSize), (int) (count * this.elementSize));
            }
            this.samplesWritten += count;
            // Remember where this write ended so the next Write continues from there, then return
            // to the header offset.
            this.dataPosition = this.stream.Position;
            this.stream.Position = this.headerPosition;
        }

        private Array ConvertArray(Array samples)
        {
            // Array.CopyTo converts elements only where a widening primitive conversion exists;
            // other type pairs throw.
            Array converted = Array.CreateInstance(this.a(), samples.Length);
            samples.CopyTo(converted, 0);
            return converted;
        }

        private void WriteHeader()
        {
            // Fields are written in this fixed order, with haz first and the header characters
            // last, so changing the order changes the header bytes. Flush pushes them to the
            // stream at once.
            this.writer.Write(haz);
            this.writer.Write(this.version);
            this.writer.Write(this.channelNumber);
            this.writer.Write(this.sampleCount);
            this.writer.Write(this.Stride);
            this.writer.Write(this.header);
            this.writer.Flush();
        }
    }
}
