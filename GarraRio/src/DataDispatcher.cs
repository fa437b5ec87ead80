/*
 * Delivers AcquisitionState snapshots of the context's current element to registered receivers.
 * Publish reports load changes, and PublishCaptured reports new view data from a capture. Both go
 * through Dispatch, which wraps one delivery round in a root SyncNode.
 */
using System;
using System.Collections.Generic;

internal sealed partial class DataDispatcher : IDisposable {
    private readonly AcquisitionContext context;
    private readonly BufferSynchroniser synchroniser;
    private readonly List<IDataReceiver> receivers;
    private bool disposed;
    private readonly object syncRoot;
    private bool forced;

    public void AddReceiver(IDataReceiver receiver) {
        lock (syncRoot) {
            receivers.Add(receiver);
        }
    }

    public void RemoveReceiver(IDataReceiver receiver) {
        lock (syncRoot) {
            receivers.Remove(receiver);
        }
    }

    /// <summary>
    /// Copied into each state's running flag. DevicePingMonitor sets it to true on activation.
    /// </summary>
    public bool Forced {
        set { forced = value; }
    }

    public void Publish(bool loaded) {
        this.Dispatch(false, false, false, loaded);
    }

    internal void PublishCaptured(bool newlyCapturedData, bool newProgressive) {
        this.Dispatch(true, newlyCapturedData, newProgressive, false);
    }

    private void Dispatch(bool newViewData, bool newlyCapturedData, bool newProgressive, bool loaded) {
        BufferElement element = context.CurrentElement;
        // A DataCacheAdapter element marks the data as progressive. A NullDataCacheAdapter element
        // never reports new view data.
        bool isProgressive = element is DataCacheAdapter;
        newViewData &= !(element is NullDataCacheAdapter);
        AcquisitionState state = new AcquisitionState(element.GetStorage(), element.GetTimestamp(), isProgressive, newViewData, newlyCapturedData, forced, newProgressive, loaded);
        // The node lives only for this round. Receivers can attach work to it, and it is disposed
        // after the last receiver returns.
        using (BufferSynchroniser.SyncNode node = new BufferSynchroniser.SyncNode(synchroniser)) {
            List<IDataReceiver> current;
            lock (syncRoot) {
                // Receivers are copied under the lock, so AddReceiver and RemoveReceiver can run
                // during delivery without changing this loop.
                current = new List<IDataReceiver>(receivers);
            }
            foreach (IDataReceiver receiver in current) {
                receiver.ReceiveData(state, node);
            }
        }
    }
}
