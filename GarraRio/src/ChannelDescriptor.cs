/// <summary>
/// Names the source a digital view's transform reads, by its session number.
/// </summary>
internal class ChannelDescriptor
{
    private readonly int sourceIndex;

    public ChannelDescriptor(int sourceIndex)
    {
        this.sourceIndex = sourceIndex;
    }

    public int SourceIndex
    {
        get { return sourceIndex; }
    }
}
