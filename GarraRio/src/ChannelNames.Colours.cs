static partial class ChannelNames
{
    /// <summary>
    /// A channel's name among channels of a unit: its letter when every channel has one, else its
    /// numbered title.
    /// </summary>
    public static string GetChannelName(int channel, int channels)
    {
        return channels <= channelIds.Length ? channelIds[channel] : FormatChannelTitle(channel);
    }

    /// <summary>
    /// The channel part of a mask's name: the channel's letter, or its numbered label.
    /// </summary>
    public static string GetMaskName(int channel, int channels)
    {
        return channels <= channelIds.Length ? channelIds[channel] : FormatChannelLabel(channel);
    }
}
