using System;
using System.Collections.Generic;
using System.IO;

internal partial class BinarySampleExporter
{
    /// <summary>
    /// Writes each channel's samples of the capture into its block; the first call lays out a block
    /// per channel (header, then room for numSamples samples), one after another in the stream.
    /// </summary>
    public void Save(IDictionary<int, AcquisitionResult> results)
    {
        if (!this.started)
        {
            long position = this.stream.Position;
            foreach (Channel2 channel in this.channels)
            {
                BinaryChannelWriter channelWriter = new BinaryChannelWriter(this.stream, position, channel.SourceIndex, this.numSamples, channel.Name);
                this.writers[channel] = channelWriter;
                position = channelWriter.End;
            }
            if (this.stream.Length < position)
            {
                this.stream.SetLength(position);
            }
            this.started = true;
        }
        foreach (Channel2 channel in this.channels)
        {
            AcquisitionResult result;
            if (!results.TryGetValue(channel.SourceIndex, out result) || result.IsEmpty())
            {
                continue;
            }
            ChannelResult data = result.Data as ChannelResult;
            float[] values = data == null ? null : data.GetValues();
            if (values != null && values.Length > 0)
            {
                this.writers[channel].Write(values, 0, Math.Min(values.Length, this.numSamples));
            }
        }
    }

    internal partial class BinaryChannelWriter
    {
        private const int haz = 0x53505342;
        private readonly ArrayBytes hbf;

        public BinaryChannelWriter(Stream stream, long position, int channelNumber, int sampleCount, string name)
        {
            this.stream = stream;
            this.writer = new BinaryWriter(stream);
            this.hbf = new ArrayBytes(stream);
            this.version = 1;
            this.channelNumber = channelNumber;
            this.sampleCount = sampleCount;
            this.elementSize = Buffer.ByteLength(Array.CreateInstance(this.a(), 1));
            this.Stride = (int)this.elementSize;
            this.header = (name ?? "").PadRight(32).ToCharArray(0, 32);
            this.headerPosition = position;
            this.stream.Position = position;
            this.WriteHeader();
            this.dataPosition = this.stream.Position;
            this.End = this.dataPosition + sampleCount * this.elementSize;
        }

        /// <summary>
        /// Where the channel's block ends.
        /// </summary>
        public readonly long End;

        /// <summary>
        /// The element type of the samples in the file.
        /// </summary>
        private Type a()
        {
            return typeof(float);
        }

        private sealed class ArrayBytes
        {
            private readonly Stream stream;

            public ArrayBytes(Stream stream)
            {
                this.stream = stream;
            }

            /// <summary>
            /// Writes count bytes of the array's raw bytes from the byte offset.
            /// </summary>
            public void a(Array samples, int offset, int count)
            {
                byte[] bytes = new byte[count];
                Buffer.BlockCopy(samples, offset, bytes, 0, count);
                this.stream.Write(bytes, 0, count);
            }
        }
    }
}
