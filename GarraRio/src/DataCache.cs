using System;
using System.Collections.Generic;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// The serial-decoding cache of one channel: its decoder and settings, the packets of the last
/// decoded buffer, and the packet table shown as a tab of the lower section.
/// </summary>
internal partial class DataCache : IDisposable
{
    private readonly ChannelStore store;
    private readonly Channel2 channel;
    private readonly object sync = new object();
    private PacketDecoderBase decoder;
    private DecoderSettingsBase settings;
    private List<SerialPacket> packets = new List<SerialPacket>();
    private float scale = 1f;

    public DataCache(ChannelStore store, Channel2 channel)
    {
        this.store = store;
        this.channel = channel;
    }

    public PacketDecoderBase Decoder { get { return decoder; } }

    /// <summary>Held while the decoder loads, decodes or is switched (and the old one disposed).</summary>
    public object SyncRoot { get { return sync; } }

    public DecoderSettingsBase Settings { get { return settings; } }

    public bool IsRunning { get { return decoder != null && settings != null && settings.IsEnabled; } }

    public bool IsPaused { get; set; }

    /// <summary>The id of the decoded channel, which its trace on the graph carries.</summary>
    public Guid GetId()
    {
        return channel.Guid;
    }

    /// <summary>Whether packets are decoded and shown (a decoder with enabled settings).</summary>
    public bool IsActive()
    {
        return IsRunning;
    }

    /// <summary>The sample interval of the decoded capture, set by the window with its timebase.</summary>
    public float SampleInterval { get; set; }

    public float Hysteresis { get; set; }

    /// <summary>One sample: packet times closer than this are the same time.</summary>
    public float TimeTolerance { get { return SampleInterval; } }

    /// <summary>Raised with the packets of each decoded buffer.</summary>
    public event Action<DataCache, List<SerialPacket>> PacketsUpdated;

    /// <summary>
    /// Creates the protocol's decoder and settings for the channel; an unknown protocol leaves none.
    /// </summary>
    public void SetProtocol(string protocol)
    {
        lock (sync)
        {
            if (decoder != null)
                decoder.Dispose();
            if (settings != null)
                settings.Dispose();
            decoder = DecoderFactory.CreateDecoder(protocol);
            settings = decoder == null ? null : DecoderFactory.CreateSettings(protocol, channel, store);
            if (settings == null)
                decoder = null;
            packets = new List<SerialPacket>();
        }
        store.RaiseActiveChanged(this);
    }

    public List<SerialPacket> GetPackets()
    {
        lock (sync)
            return packets;
    }

    public float GetScale()
    {
        return scale;
    }

    public void SetScale(float value)
    {
        scale = value;
    }

    /// <summary>
    /// Reads the current buffer of the channel and its settings' other channels and decodes it.
    /// </summary>
    public void Process(BufferSynchroniser synchroniser)
    {
        if (!IsRunning || IsPaused)
            return;
        uint bufferId = synchroniser.Current;
        if (store.Device != null)
            SampleInterval = (float)(store.Device.CurrentModel.a().SamplingConfig.CurrentSamplingInterval.ToNanoseconds() * 1e-9);
        List<Channel2> sources = GetSources();
        float[][] samples = new float[sources.Count][];
        int remaining = sources.Count;
        using (BufferSynchroniser.SyncNode node = new BufferSynchroniser.SyncNode(synchroniser))
        {
            for (int i = 0; i < sources.Count; i++)
            {
                int index = i;
                node.Request(sources[i], bufferId, delegate(AcquisitionResult result)
                {
                    ChannelResult data = result.Data as ChannelResult;
                    samples[index] = data == null ? null : data.GetValues();
                    if (--remaining == 0 && Array.IndexOf(samples, null) < 0)
                        Decode(samples, bufferId);
                });
            }
        }
    }

    /// <summary>
    /// The channels decoded, in the order the decoder takes them: this one, then the settings' others.
    /// </summary>
    public List<Channel2> GetSources()
    {
        List<Channel2> sources = new List<Channel2>();
        sources.Add(channel);
        if (settings.OtherChannels != null)
            sources.AddRange(settings.OtherChannels);
        return sources;
    }

    /// <summary>Decodes the samples of one buffer with the current settings.</summary>
    public List<SerialPacket> Decode(float[][] samples, uint bufferId)
    {
        List<SerialPacket> decoded;
        lock (sync)
        {
            decoder.UpdateSettings(settings);
            decoder.LoadSamples(samples, SampleInterval, settings.DisplayLocation, Hysteresis, false);
            decoded = decoder.Decode(bufferId);
            packets = decoded;
        }
        // On the UI thread, where the shown table loaded its lists.
        if (table != null && table.CanDecode && table.View().IsHandleCreated)
            table.View().BeginInvoke(new Action<List<SerialPacket>>(table.EnqueuePackets), decoded);
        // The annotations that hear of the packets redraw their graph: on the UI thread.
        Action<DataCache, List<SerialPacket>> handler = PacketsUpdated;
        if (handler != null && UiInvoker.IsInvokeRequired())
            UiInvoker.BeginOnUiThread(handler, new object[] { this, decoded });
        else if (handler != null)
            handler(this, decoded);
        return decoded;
    }

    /// <summary>Drops the packets of the previous decode.</summary>
    public void Invalidate()
    {
        lock (sync)
            packets = new List<SerialPacket>();
    }

    public void Dispose()
    {
        if (decoder != null)
            decoder.Dispose();
        if (settings != null)
            settings.Dispose();
    }
}
