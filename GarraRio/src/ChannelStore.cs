using System;
using System.Collections.Generic;

/// <summary>
/// The serial-decoding store of one window: a packet cache per decoded channel.
/// </summary>
internal partial class ChannelStore
{
    private readonly Func<Channel2[]> availableChannels;
    private readonly Dictionary<Channel2, DataCache> caches = new Dictionary<Channel2, DataCache>();

    public ChannelStore() { }

    /// <summary>The bit timing index new decoder settings start with.</summary>
    public int KeepFirstXPackets { get; set; }

    /// <summary>The view's device: the caches decode at its sampling interval.</summary>
    public DeviceModelSelector Device { get; set; }

    /// <summary>Raised when a cache's decoder is made or dropped (a protocol chosen).</summary>
    public event EventHandler<DataCacheEventArgs> ActiveChanged;

    public void RaiseActiveChanged(DataCache cache)
    {
        EventHandler<DataCacheEventArgs> handler = ActiveChanged;
        if (handler != null)
            handler(this, new DataCacheEventArgs(cache));
    }

    /// <summary>The window's available channels, null without a channel manager.</summary>
    public List<Channel2> mbv()
    {
        return availableChannels == null ? null : new List<Channel2>(availableChannels());
    }

    public DataCache GetDataCache(Channel2 channel, bool create)
    {
        lock (caches)
        {
            DataCache cache;
            if (!caches.TryGetValue(channel, out cache) && create)
            {
                cache = new DataCache(this, channel);
                caches.Add(channel, cache);
            }
            return cache;
        }
    }

    /// <summary>The channels whose cache has a decoder.</summary>
    public List<Channel2> GetDecodedChannels()
    {
        List<Channel2> decoded = new List<Channel2>();
        lock (caches)
        {
            foreach (KeyValuePair<Channel2, DataCache> entry in caches)
            {
                if (entry.Value.Decoder != null)
                    decoded.Add(entry.Key);
            }
        }
        return decoded;
    }

    public void ReleaseResources()
    {
        lock (caches)
        {
            foreach (DataCache cache in caches.Values)
                cache.Dispose();
            caches.Clear();
        }
    }
}
