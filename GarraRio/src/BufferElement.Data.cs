using System;
using System.Collections.Generic;
using Velbebex.Common.Dal;

abstract partial class BufferElement
{
    private CaptureSignature awb;

    /// <summary>
    /// Each element gets the next id; storage is the copy of the window's adapters it was captured
    /// with, and the element disposes it.
    /// </summary>
    protected BufferElement(CaptureWindow2 storage, DataPool pool, DataSource dataSource)
    {
        this.Storage = storage;
        this.pool = pool;
        this.dataSource = dataSource;
        lock (typeof(BufferElement))
        {
            this.Id = ++instanceCounter;
        }
        this.timestamp = DateTime.Now;
        this.pendingCallbacks = new List<PendingCallback>();
        this.loadCompleted.Set();
    }

    protected virtual CaptureData GetData()
    {
        return Data;
    }

    /// <summary>
    /// Takes the data as loaded and answers every queued request.
    /// </summary>
    protected void Load(CaptureData data)
    {
        lock (syncRoot)
        {
            loading = true;
            loadCompleted.Reset();
        }
        OnDataLoaded(new CaptureSignature(data, null, null, null, data.CaptureTime));
        loadCompleted.Set();
        this.ProcessQueue();
    }

    /// <summary>
    /// Answers at once when the data is there, else queues the request until it is loaded.
    /// </summary>
    public void a(SampleRequest request, SampleResultHandler callback, bool deferred)
    {
        CaptureSignature result;
        lock (syncRoot)
        {
            PendingCallback pending = new PendingCallback(request, callback, deferred);
            if (!loaded && !disposed)
            {
                if (!pendingCallbacks.Contains(pending))
                {
                    pendingCallbacks.Add(pending);
                }
                return;
            }
            pendingCallbacks.Remove(pending);
            CaptureData data = disposed ? null : GetData();
            result = new CaptureSignature(data, request, null, null, timestamp);
            awb = result;
        }
        callback(result);
    }

    /// <summary>
    /// Drops the data derived from this element, so it is made again on the next request.
    /// </summary>
    public void lgm()
    {
        lock (cachedData)
        {
            cachedData.Clear();
        }
        awb = null;
    }

    protected partial class PendingCallback
    {
        public readonly SampleRequest awn;

        public PendingCallback(SampleRequest request, SampleResultHandler callback, bool deferred)
        {
            awn = request;
            Callback = callback;
            Deferred = deferred;
        }
    }
}
