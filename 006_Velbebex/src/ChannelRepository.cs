using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using Velbebex.Common.Dal;

/// <summary>
/// The sources of one window: each input of the device (session = channel number), then each logic
/// analyser port; the colours are taken in turn.
/// </summary>
internal class ChannelRepository
{
    private readonly List<ChannelSource> sources = new List<ChannelSource>();
    private readonly List<DataSourceModel> ports = new List<DataSourceModel>();
    private readonly List<ChannelDescriptor> descriptors = new List<ChannelDescriptor>();

    public ChannelRepository(IDeviceModel model, Color[] colours)
    {
        for (int channel = 0; channel < model.NumChannels; channel++)
        {
            sources.Add(new ChannelSource(channel, channel, model, colours[sources.Count % colours.Length]));
        }
        for (int port = 0; port < model.NumLogicAnalysers; port++)
        {
            DataSourceModel source = new DataSourceModel(sources.Count, port, model, colours[sources.Count % colours.Length]);
            sources.Add(source);
            ports.Add(source);
            descriptors.Add(new ChannelDescriptor(source.a()));
        }
    }

    public IList<ChannelSource> lsr()
    {
        return sources.AsReadOnly();
    }

    /// <summary>
    /// The source of the session, or null.
    /// </summary>
    public ChannelSource a(int session)
    {
        return sources.Find(delegate(ChannelSource source) { return source.a() == session; });
    }

    public ReadOnlyCollection<DataSourceModel> lst()
    {
        return ports.AsReadOnly();
    }

    public ReadOnlyCollection<ChannelDescriptor> lss()
    {
        return descriptors.AsReadOnly();
    }
}
