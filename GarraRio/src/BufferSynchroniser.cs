/*
 * Tracks outstanding work through a tree of SyncNode objects: root nodes are listed in elements,
 * and child nodes hang off a parent's dependents. Creating a node starts pingersClock and updater.
 * Begin pauses and resets them only when no root node remains. NotifyNodes and CompleteAll push a
 * sequence id, or a completion, down the whole tree. Every node locks on the synchroniser's ctor
 * object, so one lock guards the lists and queues of the whole tree.
 */
using System;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Provides a means of synchronising work such that it is known when a certain amount of it is complete.
/// </summary>
/// <remarks>
/// Currently it is just a wrapper around a simple count of sub-elements.
/// </remarks>
internal partial class BufferSynchroniser {

    #region Data

    private readonly AcquisitionContext manager;

    private readonly List<BufferSynchroniser.SyncNode> elements;
    private readonly DataPool pingersClock;
    private readonly ITransformRegistry transforms;
    private readonly AutoRepeatController updater;

    private readonly Object ctor;

    #endregion

    #region Logic

    /// <summary>
    /// Read under the shared lock. Monitor is re-entrant, so Begin can call this while already
    /// holding ctor.
    /// </summary>
    private bool InUse {
        get {
            bool inuse;
            lock (ctor)
                inuse = elements.Count > 0;
            return inuse;
        }
    }

    private void Begin() {
        lock (ctor) {
            if (this.InUse)
                return;
            this.pingersClock.Pause();
            updater.Reset();
        }
    }

    internal void NotifyNodes(uint id) {
        lock (ctor)
            foreach (SyncNode element in elements) {
                element.MarkReached(id);
            }
    }

    internal void CompleteAll() {
        lock (ctor)
            foreach (SyncNode element in elements) {
                element.Complete();
            }
    }

    public uint Current {
        // When there is no current element, uint.MaxValue is returned so that no real sequence id
        // can match it.
        get { return manager.CurrentElement == null ? uint.MaxValue : manager.CurrentElement.GetId(); }
    }

    /// <summary>
    /// Counts the samples after the warm-up ones. With id 12 and 2 extra samples this gives 10.
    /// With id 1 and 2 extra samples the early return gives 0, which avoids an unsigned underflow.
    /// </summary>
    internal uint CurrentUsableCount {
        get {
            var element = manager.CurrentElement;
            if (element == null)
                return 0;
            var extra = element.GetStorage().GetActiveSampleSettings().ExtraSamples;
            if (element.GetId() < extra)
                return 0; // All warmups!
            return (uint)(element.GetId() - extra);
        }
    }

    #endregion

    internal partial class SyncNode : IDisposable {
        #region Data

        private readonly BufferSynchroniser parent;
        private ValueChangedHandler<SyncNode> synchronised;
        private readonly Queue<SyncNode.QueuedItem> queue;

        private bool finished;

        private readonly SyncNode parentNode;
        private readonly List<BufferSynchroniser.SyncNode> dependents;
        private bool canceling;
        private QueuedItem wip;
        private volatile bool active = true;
        private readonly Object mutex = new Object();

        #endregion

        /// <summary>
        /// Replaces the default mutex with the synchroniser's ctor, so every node in the tree
        /// shares one lock. Root nodes are added to elements, and child nodes to their parent's
        /// dependents.
        /// </summary>
        private SyncNode(BufferSynchroniser.SyncNode parent, BufferSynchroniser synchroniser) {
            synchroniser.pingersClock.Start();
            this.dependents = new List<BufferSynchroniser.SyncNode>();
            parentNode = parent;
            this.parent = synchroniser;
            mutex = this.parent.ctor;
            queue = new Queue<QueuedItem>();
            lock (mutex)
                if (parentNode != null) {
                    parentNode.AddDependent(this);
                } else {
                    this.parent.elements.Add(this);
                }
            this.parent.updater.Start();
        }

        /// <summary>
        /// Takes the synchroniser from the parent node, so parent must not be null here. The same
        /// holds for the overload with a callback.
        /// </summary>
        public SyncNode(BufferSynchroniser.SyncNode parent) : this(parent, parent.parent) { }

        public SyncNode(BufferSynchroniser.SyncNode parent, ValueChangedHandler<SyncNode> completeCallback) : this(parent, parent.parent) {
            this.synchronised = completeCallback;
        }

        internal SyncNode(BufferSynchroniser synchroniser) : this(null, synchroniser) { }

        internal SyncNode(BufferSynchroniser synchroniser, ValueChangedHandler<SyncNode> completeCallback)
            : this(synchroniser) {
            this.synchronised = completeCallback;
        }

        private void AddDependent(SyncNode element) {
            lock (mutex)
                dependents.Add(element);
        }

        private void RemoveDependent(SyncNode element) {
            lock (mutex)
                dependents.Remove(element);
            this.CheckFinished();
        }

        /// <summary>
        /// Worker loop. It waits until an item is queued and no item is in progress, then handles
        /// one item at a time. A dequeued null, queued by Dispose, ends the loop.
        /// </summary>
        private void Synchronise(object state) {
            while (true) {
                lock (mutex) {
                    while (queue.Count == 0 || wip != null)
                        Monitor.Wait(mutex);
                    wip = queue.Dequeue();
                    if (wip == null)
                        break;
                }
                Process();
            }
        }

        ~SyncNode() {
        }

        /// <summary>
        /// Marks the node inactive. When running, it queues the null sentinel and wakes the worker
        /// so that Synchronise exits.
        /// </summary>
        public void Dispose() {
            lock (mutex) {
                this.active = false;
                if (running) {
                    queue.Enqueue(null);
                    Monitor.PulseAll(mutex);
                }
            }
            GC.SuppressFinalize(this);
            this.CheckFinished();
        }

        /// <summary>
        /// Flags the in-progress item and the first queued item with this sequence id as reached,
        /// then repeats this for every dependent.
        /// </summary>
        public void MarkReached(uint sequenceId) {
            lock (mutex) {
                if (wip != null && wip.Header.SequenceId == sequenceId)
                    wip.Header.Reached = true;
                foreach (QueuedItem data in queue) {
                    if (data != null && data.Header.SequenceId == sequenceId) {
                        data.Header.Reached = true;
                        break;
                    }
                }
                foreach (SyncNode dependent in dependents)
                    dependent.MarkReached(sequenceId);
            }
        }

        /// <summary>
        /// Sets canceling and flags every pending item, as well as every dependent's items, as
        /// reached, without waiting for their sequence ids.
        /// </summary>
        public void Complete() {
            lock (mutex) {
                this.canceling = true;
                if (wip != null)
                    wip.Header.Reached = true;
                foreach (QueuedItem data in queue) {
                    if (data != null)
                        data.Header.Reached = true;
                }
                foreach (SyncNode dependent in dependents)
                    dependent.Complete();
            }
        }

        /// <summary>
        /// Runs the callback outside the lock. It then clears wip and pulses, which lets
        /// Synchronise take the next item.
        /// </summary>
        private void DoWork(AcquisitionResult result) {
            if (wip.Callback != null)
                wip.Callback(result);
            lock (mutex) {
                this.wip = null;
                Monitor.PulseAll(mutex);
            }
            this.CheckFinished();
        }

        #region Nested type: QueuedItem

        private partial class QueuedItem {
            public readonly IChannelSource Buffer;
            public readonly ChannelSource Frame;
            public readonly TestResultCallback Callback;
            public readonly bool IsUrgent;
        }

        #endregion

    }
}
