using System.Drawing;
using Velbebex.Common.Dal;

/// <summary>
/// A channel of the window's data as a source: a device input, read from each capture by its channel
/// number, and known to the window by its session number.
/// </summary>
internal class ChannelSource
{
    private readonly int session;
    private readonly int channel;
    private readonly IDeviceModel model;
    private Color colour;

    /// <summary>
    /// model is the device model whose input this is; null for a source that is not a device input.
    /// </summary>
    public ChannelSource(int session, int channel, IDeviceModel model, Color colour)
    {
        this.session = session;
        this.channel = channel;
        this.model = model;
        this.colour = colour;
    }

    public int a()
    {
        return session;
    }

    public int Channel
    {
        get { return channel; }
    }

    public bool IsDevice
    {
        get { return model != null; }
    }

    /// <summary>
    /// A device input is enabled while the device model has it on.
    /// </summary>
    public virtual bool IsEnabled
    {
        get { return model != null && channel < model.NumChannels && model.ChannelConfig(channel).Enabled; }
    }

    public Color Colour
    {
        get { return colour; }
        set { colour = value; }
    }

    /// <summary>
    /// The channel's samples in the capture the signature answers, or null when the capture holds
    /// none for it (the request was cancelled or the channel was off).
    /// </summary>
    public virtual IBufferIndexSet a(CaptureSignature signature)
    {
        CaptureData data = signature == null ? null : signature.a() as CaptureData;
        float[] volts = data == null ? null : data.GetChannel(channel);
        if (volts == null)
        {
            return null;
        }
        return new ChannelResult(new NonEquidistantArray(volts, EngineeringUnit.Volts), new IndexRange(0, (uint)volts.Length - 1), 0);
    }
}
