using System;
using System.Collections.Generic;

/// <summary>
/// Keeps weak references to downloaded data so that data still alive can be disposed with the cache.
/// </summary>
internal sealed partial class WeakDataCache : CacheDataBase
{
    #region IDisposable and data caching

    /// <summary>
    /// Calls Dispose on the base class, then disposes any cached data that is still alive.
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        lock (myPreviousData)
        {
            foreach (WeakReference w in myPreviousData)
            {
                // A target that was collected reads as null here, so only data still alive is
                // disposed.
                IDisposable disp = w.Target as IDisposable;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
            myPreviousData.Clear();
        }
    }

    /// <summary>
    /// Stores a weak reference to the data in a class level collection.
    /// </summary>
    /// <param name="downloadedData">Data downloaded from the oscilloscope</param>
    protected override void CacheData(CaptureData downloadedData)
    {
        lock (myPreviousData)
        {
            foreach (WeakReference byteData in myPreviousData)
            {
                // IsAlive is checked first so a collected entry never matches; the same object is
                // never stored twice.
                if (byteData.IsAlive && byteData.Target == downloadedData)
                {
                    return;
                }
            }
            // Dead entries are pruned only when new data is added, so the list grows by at most
            // one between prunes.
            myPreviousData.AddLast(new WeakReference(downloadedData));

            // remove all dead references
            LinkedListNode<WeakReference> next;
            for (LinkedListNode<WeakReference> node = myPreviousData.First; node != null; node = next)
            {
                // Next is read before Remove because a removed node no longer links to the rest of
                // the list.
                next = node.Next;
                if (!node.Value.IsAlive)
                {
                    myPreviousData.Remove(node);
                }
            }
        }
    }

    #endregion
}
