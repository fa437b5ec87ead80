using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velbebex.GarraRio;
using Velbebex.GarraRio.MixedOscilloscope;

/// <summary>
/// A view's digital (MSO) channels: the channels and groups shown, the number format of groups,
/// whether the digital sub view shows, and the series it draws.
/// </summary>
internal class MsoStore
{
    internal class StoreEventArgs : EventArgs
    {
        public StoreEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }

    private readonly List<IChannelSource> digitalChannels;
    private readonly List<object> items = new List<object>();
    private readonly Guid digitalSeriesId = Guid.NewGuid();
    private readonly List<object> digitalSeries = new List<object>();
    private bool digitalVisible = true;
    private Control displayGraph;

    public MsoStore(IEnumerable<IChannelSource> digitalChannels)
    {
        this.digitalChannels = new List<IChannelSource>(digitalChannels);
    }

    /// <summary>
    /// The shown channels and groups, in display order.
    /// </summary>
    public List<object> Items
    {
        get { return items; }
    }

    public MSOGroupFormat GroupFormat { get; set; } = MSOGroupFormat.Hex;

    public bool IsEnabled()
    {
        return digitalChannels.Count > 0;
    }

    public IList<IChannelSource> GetDigitalChannels()
    {
        return digitalChannels;
    }

    public ChannelTransform[] GetTransforms()
    {
        return digitalChannels.ConvertAll(c => new ChannelTransform(new ChannelDescriptor(c.SourceIndex))).ToArray();
    }

    /// <summary>
    /// Hex digits enough for a value of channelCount bits, e.g. "X2" for 8 channels.
    /// </summary>
    public static string GetHexFormat(List<object> items, int channelCount)
    {
        return "X" + Math.Max(1, (channelCount + 3) / 4);
    }

    public bool IsDigitalVisible()
    {
        return digitalVisible;
    }

    public void SetSubViewVisible(SubViewType subView, bool visible)
    {
        if (subView == SubViewType.Digital && digitalVisible != visible)
        {
            digitalVisible = visible;
            UpdateDigitalView();
        }
    }

    /// <summary>
    /// The id the digital series is drawn under, the same for the store's life.
    /// </summary>
    public Guid GetDigitalSeriesId()
    {
        return digitalSeriesId;
    }

    public void SetDigitalSeries(IEnumerable<object> series)
    {
        digitalSeries.Clear();
        digitalSeries.AddRange(series);
    }

    public void SetDisplaySpectrumGraph(Control graph)
    {
        displayGraph = graph;
    }

    /// <summary>
    /// Redraws the graph that shows the digital sub view.
    /// </summary>
    public void UpdateDigitalView()
    {
        if (displayGraph != null)
        {
            displayGraph.Invalidate();
        }
    }
}
