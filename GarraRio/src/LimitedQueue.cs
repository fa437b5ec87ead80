/*
 * Holds a bounded queue of SampleCounter items that drops its oldest item when full and counts
 * additions; FindById searches newest first for an item whose Total matches.
 */
using System.Collections.Generic;

internal class LimitedQueue<TItem> : Queue<TItem> where TItem : SampleCounter
{
    public int GetAddCount()
    {
        return this.addCount;
    }

    private int limit;

    private int addCount;

    public LimitedQueue(int limit)
        : base(limit)
    {
        this.limit = -1;
        this.addCount = -1;
        this.limit = limit;
    }

    public void AddItem(TItem item)
    {
        if (this.Count >= this.limit)
        {
            this.Dequeue();
        }

        base.Enqueue(item);
        addCount++;
    }

    public SampleCounter FindById(int id)
    {
        // addCount starts at -1, so after three adds it is 2, and ids above 2 return null without
        // scanning.
        if (id <= this.addCount)
        {
            TItem[] items = this.ToArray();
            for (int i = this.Count - 1; i >= 0; i--)
            {
                if (items[i] != null && items[i].Total == id)
                {
                    return items[i];
                }
            }
        }

        return null;
    }
}
