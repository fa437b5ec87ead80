/// <summary>
/// A digital view's reading of the source a descriptor names.
/// </summary>
internal class ChannelTransform
{
    private readonly ChannelDescriptor descriptor;

    public ChannelTransform(ChannelDescriptor descriptor)
    {
        this.descriptor = descriptor;
    }

    public int SourceIndex
    {
        get { return descriptor.SourceIndex; }
    }
}
