/*
 * Exports the enabled device channels of the current buffer element. It asks a BufferSynchroniser
 * sync node for each channel's samples at one buffer index and waits until the node reports it has
 * finished. It then passes the collected results to a binary exporter for MAT, or to the CSV
 * exporter for the other types.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;

internal partial class DataExporter
{
    /// <summary>
    /// Writes the samples of the buffer element bufferIndex, each channel of the window's device that
    /// is on, as CSV, text or binary (MAT) data into the stream.
    /// </summary>
    public void Export(Stream stream, FileType fileType, uint bufferIndex)
    {
        BufferElement element = this.synchroniser.CurrentElement;
        if (element == null)
        {
            // With no current element, nothing is written to the stream.
            return;
        }
        List<Channel2> channels = new List<Channel2>();
        foreach (ChannelSource source in new ChannelRepository(element.GetStorage().a(), new Color[] { Color.Empty }).lsr())
        {
            if (source.IsDevice && source.IsEnabled)
            {
                channels.Add(new Channel2(source, null, null, null, null));
            }
        }
        IResultExporter exporter = fileType == FileType.Mat
            ? (IResultExporter)new BinarySampleExporter(stream, channels.ToArray(), element.GetSize())
            : new CsvSampleExporter(stream, channels.ConvertAll(delegate(Channel2 channel) { return (IChannelSource)channel; }), fileType == FileType.Csv, AppHost.Hub);
        Dictionary<int, AcquisitionResult> results = new Dictionary<int, AcquisitionResult>();
        ManualResetEvent done = new ManualResetEvent(false);
        BufferSynchroniser.SyncNode node = new BufferSynchroniser.SyncNode(this.synchroniser, delegate(BufferSynchroniser.SyncNode finished) { done.Set(); });
        foreach (Channel2 channel in channels)
        {
            int index = channel.SourceIndex;
            node.Request(channel, bufferIndex, delegate(AcquisitionResult result)
            {
                // The lock guards the shared dictionary against result callbacks that arrive at
                // the same time.
                lock (results)
                {
                    results[index] = result;
                }
            });
        }
        // The node is disposed before the wait. Its finished callback sets done, and Save runs
        // only after that.
        node.Dispose();
        done.WaitOne();
        exporter.Save(results);
    }
}
