/*
 * Creates one DataSetZOrderElement per data set index, adds it to the drawing surface, and keeps
 * the index and element paired. Later calls use that pairing to remove the element or change its
 * z-order. Each operation finds the pair by a linear search over the list.
 */
using System;
using System.Collections.Generic;

internal class GraphDataSetTracker
{
    private readonly PlotSurfaceBase surface;
    private List<KeyValuePair<int, DataSetZOrderElement>> dataSets;

    public GraphDataSetTracker(PlotSurfaceBase drawingSurface)
    {
        this.surface = drawingSurface;
        this.dataSets = new List<KeyValuePair<int, DataSetZOrderElement>>();
    }

    public void AddDataSet(GraphView graph, int dataSetIndex)
    {
        // A data set that is already tracked is ignored, so adding it twice doesn't put a second
        // element on the surface.
        if (this.IndexOf(dataSetIndex) > -1)
        {
            return;
        }
        DataSetZOrderElement element = new DataSetZOrderElement(graph, dataSetIndex);
        this.surface.AddElement(element);
        this.dataSets.Add(new KeyValuePair<int, DataSetZOrderElement>(dataSetIndex, element));
    }

    public void RemoveDataSet(int dataSetIndex)
    {
        int position = this.IndexOf(dataSetIndex);
        // Unknown indexes are ignored.
        if (position == -1)
        {
            return;
        }
        // The element is read from the list and removed from the surface before its entry leaves
        // the list.
        this.surface.RemoveElement(this.dataSets[position].Value);
        this.dataSets.RemoveAt(position);
    }

    private int IndexOf(int dataSetIndex)
    {
        int position = 0;
        foreach (KeyValuePair<int, DataSetZOrderElement> entry in this.dataSets)
        {
            if (entry.Key == dataSetIndex)
            {
                return position;
            }
            position++;
        }
        return -1;
    }

    public void BringToFront(int dataSetIndex)
    {
        int position = this.IndexOf(dataSetIndex);
        // BringToFront and SendToBack ignore an index that isn't tracked.
        if (position >= 0)
        {
            this.dataSets[position].Value.BringToFront();
        }
    }

    public void SendToBack(int dataSetIndex)
    {
        int position = this.IndexOf(dataSetIndex);
        if (position >= 0)
        {
            this.dataSets[position].Value.SendToBack();
        }
    }
}
