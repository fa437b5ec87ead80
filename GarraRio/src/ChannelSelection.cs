/// <summary>
/// Holds one channel index field whose initial value is -1.
/// </summary>
class ChannelSelection
{
    private int channelIndex = -1;
}
