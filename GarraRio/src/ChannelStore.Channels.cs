internal partial class ChannelStore
{
    public ChannelStore(ChannelManager channels)
    {
        // Only the manager's available channels are kept; the manager itself is not stored.
        availableChannels = channels.GetAvailableChannels;
    }
}
