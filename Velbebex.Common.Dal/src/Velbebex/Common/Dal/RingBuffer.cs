/*
 * Fixed-capacity circular buffer that writes samples into an IDataStore and keeps at most limit of
 * them, where limit never exceeds capacity. Watermark marks the oldest retained sample. ConsumeTo
 * hands the start, count and capacity to an accumulator. Every field except the volatile watermark
 * is read and written under sync.
 */
using System;

namespace Velbebex.Common.Dal;

public class RingBuffer
{
    private readonly IDataStore store;
    private int writeIndex;
    private int capacity;
    private int limit;
    private volatile int watermark;
    private int count;
    private bool wrapped;
    private int writtenSinceConsume;
    private object sync = new object();

    public RingBuffer(IDataStore store, int bufferSize)
    {
        limit = bufferSize;
        capacity = bufferSize;
        this.store = store;
    }

    public int Capacity
    {
        get
        {
            return capacity;
        }
    }

    /// <summary>
    /// Has three cases: a plain append, a write larger than limit, or a split write that wraps.
    /// Example with capacity 10, limit 10, writeIndex 8, count 8 and length 5: part 1 stores 2
    /// samples at 8, part 2 stores 3 samples at 0, and writeIndex becomes 3. Then newCount 13
    /// exceeds 10, so watermark = 3 - 10 + 10 = 3 and count is capped at 10.
    /// </summary>
    public void Write(ISourceBuffers source, int length)
    {
        int newCount;
        int offset;
        int stored;
        int firstPart;
        int secondPart;
        lock (sync)
        {
            if (length < 1)
            {
                return;
            }
            if (writeIndex + length <= capacity)
            {
                store.Store(source, 0, length, writeIndex);
                newCount = count + length;
                writeIndex += length;
            }
            else if (length > limit)
            {
                // Only the newest limit samples survive. For example, with limit 10 and length 25,
                // source offset 15 is stored at 0 and the oldest sample is at 0.
                stored = limit;
                offset = length - stored;
                store.Store(source, offset, stored, 0);
                writeIndex = limit;
                watermark = 0;
                wrapped = true;
                newCount = stored;
            }
            else
            {
                offset = 0;
                firstPart = capacity - writeIndex;
                secondPart = length - firstPart;
                store.Store(source, offset, firstPart, writeIndex);
                store.Store(source, firstPart + offset, secondPart, 0);
                writeIndex = secondPart;
                if (writeIndex > watermark)
                {
                    watermark = writeIndex;
                }
                newCount = count + length;
            }
            if (newCount > limit)
            {
                watermark = writeIndex - limit;
                if (watermark < 0)
                {
                    watermark += capacity;
                }
                newCount = limit;
            }
            count = newCount;
            // Once limit samples have arrived since the last consume, wrapped makes the next
            // ConsumeTo reset the accumulator.
            if (!wrapped)
            {
                writtenSinceConsume += length;
                if (writtenSinceConsume >= limit)
                {
                    wrapped = true;
                }
            }
        }
    }

    public int Watermark
    {
        get
        {
            return watermark;
        }
    }

    public int LockedCount
    {
        get
        {
            lock (sync)
            {
                return Count;
            }
        }
    }

    /// <summary>
    /// Does not trim count; a count above the new limit is only capped by the next Write.
    /// </summary>
    public void SetLimit(int newLimit)
    {
        lock (sync)
        {
            limit = Math.Min(capacity, newLimit);
        }
    }

    public int Limit
    {
        get
        {
            lock (sync)
            {
                return limit;
            }
        }
    }

    public void ResetLimit()
    {
        lock (sync)
        {
            limit = capacity;
        }
    }

    public void ConsumeTo(IAggregateAccumulator accumulator)
    {
        lock (sync)
        {
            ConsumeToLocked(accumulator);
        }
    }

    /// <summary>
    /// Expects sync to be held. Hands over watermark, Count and capacity, then clears wrap tracking
    /// so the next consume starts fresh.
    /// </summary>
    private void ConsumeToLocked(IAggregateAccumulator accumulator)
    {
        int start = watermark;
        if (wrapped)
        {
            accumulator.Reset();
        }
        accumulator.AcceptData(start, Count, capacity);
        writtenSinceConsume = 0;
        wrapped = false;
    }

    /// <summary>
    /// Reads count without the lock; LockedCount is the locked read.
    /// </summary>
    public int Count
    {
        get
        {
            return count;
        }
    }
}
