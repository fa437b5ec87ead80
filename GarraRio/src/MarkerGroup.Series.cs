using System.Collections.Generic;

/// <summary>
/// The axis ruler pairs following the series a view shows (GraphView2 adds and removes them with
/// its series).
/// </summary>
internal partial class MarkerGroup
{
    public void AddSeries(GraphView view, int sourceIndex)
    {
        InitialiseAxisList();
        ReloadAxisMarkers();
    }

    public void RemoveSeries(int sourceIndex)
    {
        InitialiseAxisList();
        ReloadAxisMarkers();
    }

    /// <summary>
    /// Takes the series' ruler pair off the graph.
    /// </summary>
    public void RemoveMarker(int sourceIndex)
    {
        foreach (KeyValuePair<Series, MarkerPair> item in new List<KeyValuePair<Series, MarkerPair>>(axisPairs))
        {
            if (item.Key.SourceIndex() == sourceIndex)
            {
                RemoveMarker(item.Value.Line1());
                RemoveMarker(item.Value.Line2());
                axisPairs.Remove(item.Key);
                item.Value.Dispose();
            }
        }
        RaiseChanged();
    }

    /// <summary>
    /// Unplaces the series' rulers, which hides them.
    /// </summary>
    public void HideMarker(int sourceIndex)
    {
        foreach (KeyValuePair<Series, MarkerPair> item in axisPairs)
        {
            if (item.Key.SourceIndex() == sourceIndex)
            {
                item.Value.Line1().ResetPosition();
                item.Value.Line2().ResetPosition();
            }
        }
        Canvas().Repaint();
    }
}
