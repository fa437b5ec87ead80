/*
 * Gives one data set a place in the element z-order, using a rank looked up in the graph's channel
 * order list. The element's Zorder is AfterWaveforms minus that rank, so smaller ranks give higher
 * Zorder values. BringToFront and SendToBack shift the ranks of other data sets, then give this
 * one the smallest or largest rank. The element sets the clipper's clip and takes no part in hit
 * testing.
 */
using Velbebex;
using Velbebex.GarraRio.Drawing;
using System.Collections.Generic;
using System.Drawing;

internal class DataSetZOrderElement : IGraphicSelectable
{
    private readonly SortedList<int, int> zOrders;
    private readonly GraphView graph;
    private readonly int dataSetIndex;

    public DataSetZOrderElement(GraphView graph, int dataSetIndex)
    {
        this.graph = graph;
        this.zOrders = graph.GetChannelOrder();
        this.dataSetIndex = dataSetIndex;
        // A data set missing from the order list starts with its own index as its rank: data set 3
        // gets rank 3.
        if (!this.zOrders.ContainsKey(dataSetIndex))
        {
            this.zOrders[dataSetIndex] = dataSetIndex;
        }
    }

    public void SelectAtPoint(PointF point, ISelectionAccumulator selectionAccumulator)
    {
    }

    public void SetClip(Clipper clipper)
    {
        clipper.SetClip();
    }

    public void BringToFront()
    {
        // Start at int.MaxValue so that the loop finds the smallest rank.
        int val = int.MaxValue;
        int criticalIndex = this.zOrders[this.dataSetIndex];
        foreach (KeyValuePair<int, int> kvp in this.zOrders)
        {
            if (kvp.Value < val)
            {
                val = kvp.Value;
            }
        }
        // Iterate over a copy, because assigning through the SortedList indexer while enumerating
        // that same list makes the enumerator throw InvalidOperationException.
        Dictionary<int, int> dictClone = new Dictionary<int, int>(this.zOrders);
        foreach (KeyValuePair<int, int> kvp in dictClone)
        {
            // Ranks at or below this data set's rank shift up by one, and higher ranks stay. Ranks
            // {0,1,2} with data set 2 brought to front become {1,2,3}; data set 2 then takes the
            // old minimum 0, leaving {1,2,0}.
            if (kvp.Value <= criticalIndex)
            {
                this.zOrders[kvp.Key] = this.zOrders[kvp.Key] + 1;
            }
        }
        this.zOrders[this.dataSetIndex] = val;
    }

    public void SendToBack()
    {
        // Starting at 0 means the result is not below 0, even if every rank is negative.
        int val = 0;
        int criticalIndex = this.zOrders[this.dataSetIndex];
        foreach (KeyValuePair<int, int> kvp in this.zOrders)
        {
            if (kvp.Value > val)
            {
                val = kvp.Value;
            }
        }
        Dictionary<int, int> dictClone = new Dictionary<int, int>(this.zOrders);
        foreach (KeyValuePair<int, int> kvp in dictClone)
        {
            // Ranks at or above this data set's rank shift down by one. Ranks {0,1,2} with data
            // set 0 sent back become {-1,0,1}; data set 0 then takes the old maximum 2, leaving
            // {2,0,1}.
            if (kvp.Value >= criticalIndex)
            {
                this.zOrders[kvp.Key] = this.zOrders[kvp.Key] - 1;
            }
        }
        this.zOrders[this.dataSetIndex] = val;
    }

    public ZOrder Zorder
    {
        get
        {
            int val = 0;
            // Falls back to the data set index when its rank is no longer in the list.
            if (!this.zOrders.TryGetValue(this.dataSetIndex, out val))
            {
                val = this.dataSetIndex;
            }
            return ZOrder.AfterWaveforms - val;
        }
    }

    public bool NeedsRecreate
    {
        get
        {
            return false;
        }
    }

    public bool NeedsComplete
    {
        get
        {
            // Reports true, unlike the other elements here.
            return true;
        }
    }

    public bool SelectableAtPoint(Point point)
    {
        return false;
    }
}
