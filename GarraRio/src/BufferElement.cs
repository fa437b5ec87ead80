/*
 * Holds one capture buffer along with its storage, a queue of pending sample callbacks and a
 * weakly held cache of downloaded data. When a load finishes, OnDataLoaded stores the result as
 * Data, adds it to the cache and marks the element loaded. If that result carries nothing, it
 * cancels the queued callbacks. ProcessQueue replays queued callbacks through a. Dispose instead
 * cancels them under syncRoot, then disposes Data, each live cached object and Storage, and waits
 * on loadCompleted.
 */
using System;
using System.Threading;
using System.Collections.Generic;

abstract partial class BufferElement : IDisposable
{
    /// <summary>
    /// Guards pendingCallbacks and the loading and loaded flags; cachedData is locked on itself
    /// rather than on this object.
    /// </summary>
    private readonly object syncRoot = new object();
    private volatile bool disposed = false;
    protected readonly CaptureWindow2 Storage;
    private DateTime timestamp;
    private static uint instanceCounter = 0;
    /// <summary>
    /// Starts unsignalled; Dispose blocks on it until it is set.
    /// </summary>
    private readonly ManualResetEvent loadCompleted = new ManualResetEvent(false);
    protected readonly uint Id;
    private readonly ushort tag;
    protected int size;
    private readonly DataPool pool;
    protected volatile bool loaded;
    protected volatile bool loading;
    protected volatile CaptureData Data;
    /// <summary>
    /// Weak references let the garbage collector reclaim cached data that nothing else holds, and
    /// CacheData prunes the dead entries.
    /// </summary>
    private readonly LinkedList<WeakReference> cachedData = new LinkedList<WeakReference>();
    private readonly DataSource dataSource;
    private readonly List<PendingCallback> pendingCallbacks;

    internal void ProcessQueue()
    {
        this.FlushPending(false);
    }

    public uint GetId()
    {
        return this.Id;
    }

    public CaptureWindow2 GetStorage()
    {
        return Storage;
    }

    public DateTime GetTimestamp()
    {
        return timestamp;
    }

    public void SetTimestamp(DateTime value)
    {
        timestamp = value;
    }

    public virtual void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The disposed check turns later calls into no-ops. Managed members are released only when
    /// disposing is true, which is the case when called through Dispose().
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if(!this.disposed)
        {
            lock (syncRoot)
            {
                this.disposed = true;
                this.FlushPending(true);
            }
            if (disposing)
            {
                if (Data != null)
                {
                    Data.Dispose();
                }

                lock (cachedData)
                {
                    foreach (WeakReference reference in cachedData)
                    {
                        IDisposable target = reference.Target as IDisposable;
                        if(null != target)
                        {
                            target.Dispose();
                        }
                    }
                    cachedData.Clear();
                }
                if (Storage != null)
                {
                    Storage.Dispose();
                }
            }
            // Blocks the disposing thread until loadCompleted is set; the handle is closed only on
            // the disposing path.
            loadCompleted.WaitOne();
            if(disposing)
            {
                loadCompleted.Close();
            }
            awb = null;
        }
    }

    public int GetSize()
    {
        return size;
    }

    /// <summary>
    /// Copies the queue under the lock so the loop runs over a snapshot. When cancel is false, each
    /// entry is passed to a with its stored arguments and the queue is left unchanged. When cancel
    /// is true, the queue is emptied, and each entry gets awn.a(true) and then a callback with a
    /// signature built from nulls and the current time.
    /// </summary>
    private void FlushPending(bool cancel)
    {
        List<PendingCallback> pending;

        lock(syncRoot)
        {
            pending = new List<PendingCallback>(pendingCallbacks);

            if (!cancel)
	            {
                if (pending.Count > 0)
                {
                    foreach (var item in pending)
                    {
                        this.a(item.awn, item.Callback, item.Deferred);
                    }
                }
            }
            else
            {
                pendingCallbacks.Clear();

                foreach (var item in pending)
                {
                    item.awn.a(true);
                    item.Callback(new CaptureSignature(null, item.awn, null, null, DateTime.Now));
                }
            }
        }
    }

    protected partial class PendingCallback
    {
        public readonly SampleResultHandler Callback;
        public readonly bool Deferred;

        /// <summary>
        /// Two entries match when both awn and Callback are equal; Deferred is ignored, so entries
        /// that differ only in Deferred compare equal.
        /// </summary>
        public bool Matches(PendingCallback other)
        {
            if (object.ReferenceEquals((object) null, (object) other))
            {
                return false;
            }
            if (object.ReferenceEquals((object) this, (object) other))
            {
                return true;
            }
            return object.Equals(other.awn, (object) awn) && object.Equals(other.Callback, (object) Callback);
        }

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals((object) null, obj))
            {
                return false;
            }
            if (object.ReferenceEquals((object) this, obj))
            {
                return true;
            }
            // Exact type comparison, so an instance of a derived type never equals a
            // PendingCallback.
            if (obj.GetType() != typeof(BufferElement.PendingCallback))
            {
                return false;
            }
            return this.Matches((PendingCallback)obj);
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields that Matches compares, so equal entries hash alike.
            // Multiplying one side by 397 before the XOR keeps swapped values from cancelling out.
            return awn.GetHashCode()*397 ^ Callback.GetHashCode();
        }
    }

    /// <summary>
    /// Does nothing once disposed, or when a live cached entry's a returns true for the new data's
    /// Type, Indices and DownSampleRatio. Otherwise it appends a weak reference to the new data and
    /// then removes every entry whose target has been collected.
    /// </summary>
    protected virtual void CacheData(CaptureData downloadedData)
    {
        lock (cachedData)
        {
            if (this.disposed)
            {
                return;
            }

            foreach (System.WeakReference reference in cachedData)
            {
                CaptureData cached = reference.Target as CaptureData;
                if (((null != cached) && reference.IsAlive) && cached.a(downloadedData.Type, downloadedData.Indices, downloadedData.DownSampleRatio))
                {
                    return;
                }
            }

            cachedData.AddLast(new WeakReference(downloadedData));
            LinkedListNode<WeakReference> current = cachedData.First;

            while (current != null)
            {
                // Next is read before the node may be removed, because a removed node no longer
                // links into the list.
                LinkedListNode<WeakReference> tempNode = current;
                current = current.Next;

                if (!tempNode.Value.IsAlive)
                {
                    cachedData.Remove(tempNode);
                }
            }
        }

    }

    /// <summary>
    /// Data and the cache are updated only when a() yields CaptureData, but the flags are set in
    /// every case. A null result or a null a() cancels the queued callbacks, while a non-null
    /// payload of another type leaves them queued.
    /// </summary>
    private void OnDataLoaded(CaptureSignature result)
    {
        if(null != result && (result.a() is CaptureData))
        {
            Data = result.a() as CaptureData;
            CacheData(Data);
        }

        lock (syncRoot)
        {
            loading = false;
            loaded = true;
        }

        if(null == result || null == result.a())
        {
            this.FlushPending(true);
        }
    }
}
