/*
 * Hands acquisition updates to the per-channel caches of a graph's serial decoding store, and
 * invalidates those caches when the graph raises a data change. Both paths walk the store's
 * decoded channels inside a BufferSynchroniser.SyncNode and return early when the graph has no
 * decoding store.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Passes captured frames on to the serial decoding caches of a graph.
/// </summary>
partial class DecodingFrameHandler : IDataReceiver
{
    private readonly BufferSynchroniser _synchroniser;

    public BufferSynchroniser GetSynchroniser
    {
        get { return _synchroniser; }
    }

    public DecodingFrameHandler(GraphView2 graph, BufferSynchroniser synchroniser)
    {
        _graph = graph;
        _synchroniser = synchroniser;
        // Removing before adding means a repeated subscription still leaves one handler.
        _graph.RemoveDataChanged(new EventHandler(OnGraphDataChanged));
        _graph.AddDataChanged(new EventHandler(OnGraphDataChanged));
    }

    public void ReceiveData(AcquisitionState info, BufferSynchroniser.SyncNode parentFrame)
    {
        // Only new view data or a loaded capture reaches the caches; any other state returns at
        // once.
        if (info.HasNewViewData || info.IsLoaded)
        {
            // The node is built from the parent frame and disposed when the block ends, including
            // on the early return below.
            using (BufferSynchroniser.SyncNode frame = new BufferSynchroniser.SyncNode(parentFrame))
            {
                if (_graph.SerialDecodingStore == null)
                {
                    return;
                }

                List<Channel2> channels = _graph.SerialDecodingStore.GetDecodedChannels();

                foreach (Channel2 channel in channels)
                {
                    // A channel whose lookup yields no cache is skipped rather than treated as an
                    // error.
                    DataCache cache = _graph.SerialDecodingStore.GetDataCache(channel, true);
                    if (cache != null)
                    {
                        cache.Process(_synchroniser);
                    }
                }
            }
        }
    }

    private void OnGraphDataChanged(object sender, EventArgs e)
    {
        if (_graph.SerialDecodingStore == null)
        {
            return;
        }

        // Here the node is built from the synchroniser itself, because no parent frame exists in
        // an event handler.
        using (BufferSynchroniser.SyncNode frame = new BufferSynchroniser.SyncNode(_synchroniser))
        {
            List<Channel2> channels = _graph.SerialDecodingStore.GetDecodedChannels();

            foreach (Channel2 channel in channels)
            {
                DataCache cache = _graph.SerialDecodingStore.GetDataCache(channel, true);
                if (cache != null)
                {
                    cache.Invalidate();
                }
            }
        }
    }
}
