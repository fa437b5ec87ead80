using System;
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
    private readonly IDeviceModel model;

    /// <summary> Raised when a maths channel is added or removed </summary>
    public event EventHandler Changed;

    public ChannelRepository(IDeviceModel model, Color[] colours)
    {
        this.model = model;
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

    /// <summary>
    /// Adds a maths channel computing the formula over this window's channels, under a session
    /// number of its own; a formula the formula engine can't read throws and adds none.
    /// </summary>
    public ChannelNode Add(MathsFormula formula)
    {
        int session = 0;
        foreach (ChannelSource source in sources)
        {
            session = Math.Max(session, source.a() + 1);
        }
        ChannelNode node = new ChannelNode(session, formula, this, model);
        node.Parse();
        sources.Add(node);
        OnChanged();
        return node;
    }

    public void Remove(ChannelSource source)
    {
        if (sources.Remove(source))
        {
            OnChanged();
        }
    }

    private void OnChanged()
    {
        if (Changed != null)
        {
            Changed(this, EventArgs.Empty);
        }
    }
}
