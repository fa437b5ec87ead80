/// <summary>
/// When a channel's first sample of a capture was taken, in seconds from the trigger.
/// </summary>
public class ChannelTime
{
    private readonly int channel;
    private readonly double startTime;

    public ChannelTime(int channel, double startTime)
    {
        this.channel = channel;
        this.startTime = startTime;
    }

    public int Channel
    {
        get { return channel; }
    }

    public double StartTime
    {
        get { return startTime; }
    }
}
