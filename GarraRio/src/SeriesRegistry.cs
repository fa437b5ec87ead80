/// <summary>
/// Keeps series keyed by their own index and draws them on request; adding a series whose index is
/// already taken replaces the earlier one. Drawing is handed to each series' render state, and
/// series without one are skipped. Dispose only empties the map.
/// </summary>
internal class SeriesRegistry : IIndexedDrawable
{
    private readonly System.Collections.Generic.Dictionary<int, Series> seriesByIndex;

    public SeriesRegistry()
    {
        seriesByIndex = new System.Collections.Generic.Dictionary<int, Series>();
    }

    public void Add(Series series)
    {
        seriesByIndex[series.Index()] = series;
    }

    public void Remove(int index)
    {
        // Removing an index that is not present has no effect.
        seriesByIndex.Remove(index);
    }

    public bool Contains(int index)
    {
        return seriesByIndex.ContainsKey(index);
    }

    /// <summary>
    /// Draws the data of the series registered at the index, if it has any.
    /// </summary>
    public void Draw(int index, GraphView graph)
    {
        Series series;
        if (seriesByIndex.TryGetValue(index, out series) && series.RenderState() != null)
        {
            series.RenderState().Draw(graph, series);
        }
    }

    public void DrawAll(GraphView graph)
    {
        // Iterates over a copy of the keys, so draws that add or remove series do not break the
        // enumeration; removed indices are then skipped by Draw.
        foreach (int index in new System.Collections.Generic.List<int>(seriesByIndex.Keys))
        {
            Draw(index, graph);
        }
    }

    public void Dispose()
    {
        seriesByIndex.Clear();
    }
}
