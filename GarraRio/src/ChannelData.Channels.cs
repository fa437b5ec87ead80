/// <summary>
/// The channels' half of ChannelData.
/// </summary>
internal partial class ChannelData
{
    /// <summary>
    /// Drops the channels that are no longer there (disposed or switched off).
    /// </summary>
    private void RemoveDeletedChannels()
    {
        foreach (Channel2 channel in new System.Collections.Generic.List<Channel2>(_waveformSettings.Keys))
        {
            if (!channel.IsConnected)
            {
                _waveformSettings.Remove(channel);
            }
        }
    }
}
