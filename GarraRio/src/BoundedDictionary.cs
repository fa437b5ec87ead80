/*
 * Keeps at most limit entries when filled through AddAndEvict by dropping the oldest queued key,
 * and remembers the newest key.
 */
using System.Collections.Generic;

internal class BoundedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
    private int limit;

    private TKey lastKey;

    private Queue<TKey> keyOrder;

    public BoundedDictionary(int limit)
    {
        this.limit = -1;
        this.keyOrder = new Queue<TKey>();
        this.limit = limit;
    }

    public TKey GetLastKey()
    {
        return this.lastKey;
    }

    public void AddAndEvict(TKey key, TValue value)
    {
        base.Add(key, value);
        // With limit 2, adding a, b, then c evicts a, leaving b and c.
        if (this.keyOrder.Count == this.limit)
        {
            base.Remove(this.keyOrder.Dequeue());
        }

        this.keyOrder.Enqueue(key);
        this.lastKey = key;
    }
}
