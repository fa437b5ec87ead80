using System;
using System.Drawing;

/// <summary>
/// One channel of a window as its views and tests see it: a source, known by the source's session
/// number, whose data comes from each capture the window holds.
/// </summary>
internal class Channel2 : IChannelSource, IComparable<Channel2>, IDisposable
{
    private readonly ChannelSource source;
    private readonly ITransformRegistry transforms;
    private readonly Guid guid = Guid.NewGuid();
    private Color colour;
    private bool disposed;

    public Channel2(ChannelSource source, ITransformRegistry transforms, DeviceModelSelector models, ViewportHost host, TestDataStore testStore)
    {
        this.source = source;
        this.transforms = transforms;
        this.colour = source.Colour;
    }

    /// <summary>
    /// The session number of the source.
    /// </summary>
    public int a()
    {
        return source.a();
    }

    /// <summary>
    /// Takes the source's colour again, which may have changed since the last channel update.
    /// </summary>
    public void lsq()
    {
        colour = source.Colour;
    }

    public int SourceIndex
    {
        get { return source.Channel; }
    }

    public bool IsDevice
    {
        get { return source.IsDevice; }
    }

    /// <summary>
    /// The source is there and on.
    /// </summary>
    public bool IsConnected
    {
        get { return !disposed && source.IsEnabled; }
    }

    public string Name
    {
        get { return source is ChannelNode ? ((ChannelNode)source).GetId() : ((char)('A' + source.Channel)).ToString(); }
    }

    public Color Colour
    {
        get { return colour; }
    }

    public int[] PersistenceColours
    {
        get { return new int[] { colour.ToArgb() }; }
    }

    public ChannelSource DataSource
    {
        get { return source; }
    }

    public uint ProcessingTicks
    {
        get { return transforms.GetTransform(source).ProcessingTicks; }
    }

    public Guid Guid
    {
        get { return guid; }
    }

    /// <summary>
    /// The source's data of the capture, through the view's spectrum processor in a spectrum view.
    /// </summary>
    public IBufferIndexSet GetData(CaptureSignature result)
    {
        IBufferIndexSet data = source.a(result);
        FftProcessor spectrum = transforms?.GetTransform(source) as FftProcessor;
        CaptureData capture = result == null ? null : result.a() as CaptureData;
        return spectrum != null && data is ChannelResult ? spectrum.ProcessSpectrum((ChannelResult)data, capture == null ? 0 : capture.SampleSeconds) : data;
    }

    public int CompareTo(Channel2 other)
    {
        return other == null ? 1 : source.a().CompareTo(other.source.a());
    }

    public override string ToString()
    {
        return Name;
    }

    public void Dispose()
    {
        disposed = true;
    }
}
