using System.Windows.Forms;
using Velbebex.GarraRio.SerialDecoding;

/// <summary>
/// What the packet callouts on the graph read from the cache: its source, the callout's row, the
/// packet at a time of the graph's time axis (a sample index) and the packet selected by a click.
/// </summary>
internal partial class DataCache
{
    private PacketSource source;
    private Series trace;

    public PacketSource Source
    {
        get { return source ?? (source = new PacketSource(channel)); }
    }

    public Channel2 Channel
    {
        get { return channel; }
    }

    public bool FollowCursor { get; set; } = true;

    public float Ypos { get; set; }

    /// <summary>The decoded channel's trace: a series with the channel's id.</summary>
    public Series GetTrace()
    {
        return trace ?? (trace = new Series(channel.Guid, null, channel, null));
    }

    public SerialPacket FindPacketAt(double time)
    {
        foreach (SerialPacket packet in GetPackets())
            if (packet.StartIndex <= time && time <= packet.EndIndex)
                return packet;
        return null;
    }

    /// <summary>Selects the packet's row in the packet table; null clears the selection.</summary>
    public void SelectPacket(SerialPacket packet)
    {
        if (table == null || table.Panel == null)
            return;
        foreach (DataGridViewRow row in table.Rows)
            row.Selected = packet != null && row.DataBoundItem == (object)packet;
    }

    /// <summary>
    /// The decoded channel as the callouts see it; RepositionRequired asks them to place their row again.
    /// </summary>
    public sealed class PacketSource
    {
        private readonly Channel2 channel;

        public PacketSource(Channel2 channel)
        {
            this.channel = channel;
            RepositionRequired = true;
        }

        public bool RepositionRequired { get; set; }

        public ChannelSource DataSource
        {
            get { return channel.DataSource; }
        }

        public bool Matches(PacketSource other)
        {
            return other != null && other.channel == channel;
        }
    }
}
