/// <summary>
/// Finds the axis view for a channel: it looks up the channel's series and its renderer in the axis
/// set, and when no renderer exists it adds an axis for that series and looks the renderer up
/// again.
/// </summary>
internal class ChannelAxisLookup
{
    private static AxisView GetAxisView(Channel2 channel, AxisSet axes)
    {
        Series series = axes.FindSeries((IChannelSource)channel);
        AxisPresenter renderer = axes.FindRenderer(series);

        if (renderer == null)
        {
            axes.AddAxis(series);
            renderer = axes.FindRenderer(series);
        }

        return renderer.AxisView;
    }

    public ChannelAxisLookup()
    {
    }
}
