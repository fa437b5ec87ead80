/*
 * Holds an index, a weak reference and a count, exposing only the count through get and set
 * methods.
 */
using System;

internal class WeakSampleTarget
{
    private int index;
    private WeakReference target;
    private int count;

    public int GetCount()
    {
        return count;
    }

    public void SetCount(int value)
    {
        count = value;
    }
}
