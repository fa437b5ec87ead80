static partial class ChannelNames
{
    private static readonly string[] channelIds;

    static ChannelNames()
    {
        channelIds = new string[] {
            Velbebex.GarraRio.Properties.Resources.ql(), 
            Velbebex.GarraRio.Properties.Resources.qn(),
            Velbebex.GarraRio.Properties.Resources.qo(), 
            Velbebex.GarraRio.Properties.Resources.qp() };
    }


    /// <summary> Get the channel label </summary>
    public static string FormatChannelLabel(int channel)
    {
        // Channel indexes are zero-based but shown one-based, so channel 0 is labelled with 1.
        return string.Format(Velbebex.GarraRio.Properties.Resources.bP(), channel + 1);
    }

    /// <summary> Get the channel title </summary>
    public static string FormatChannelTitle(int channel)
    {
        // The title uses the same one-based numbering as the label.
        return string.Format(Velbebex.GarraRio.Properties.Resources.kj(), channel + 1);
    }
}
