using System;
using System.Collections.Generic;
using System.Threading;

internal partial class BufferSynchroniser
{
    /// <summary>
    /// While nodes are outstanding the clock runs and the updater shows progress.
    /// </summary>
    public BufferSynchroniser(AcquisitionContext manager, DataPool clock, ITransformRegistry transforms, AutoRepeatController updater)
    {
        this.manager = manager;
        this.pingersClock = clock;
        this.transforms = transforms;
        this.updater = updater;
        this.elements = new List<SyncNode>();
        this.ctor = new Object();
    }

    internal BufferElement CurrentElement
    {
        get { return manager.CurrentElement; }
    }

    internal partial class SyncNode
    {
        /// <summary>
        /// A disposed node with no work queued or running and no dependent left is finished: it
        /// leaves its parent (a root leaves the synchroniser, which goes idle when none is left)
        /// and calls back.
        /// </summary>
        private void CheckFinished()
        {
            ValueChangedHandler<SyncNode> callback;
            lock (mutex)
            {
                if (finished || active || running || requests > 0 || wip != null || queue.Count > 0 || dependents.Count > 0)
                    return;
                finished = true;
                callback = synchronised;
                if (parentNode == null)
                    parent.elements.Remove(this);
            }
            if (parentNode != null)
                parentNode.RemoveDependent(this);
            else
                parent.Begin();
            if (callback != null)
                callback(this);
        }

        /// <summary>
        /// Reads the item's channel data for its capture, unless its sequence was reached or the
        /// node cancelled meanwhile.
        /// </summary>
        private void Process()
        {
            QueuedItem item = wip;
            IBufferIndexSet data = item.Header.Reached || canceling ? null : item.Buffer.GetData(item.Header.Signature);
            DoWork(new AcquisitionResult(data, item.Header.Signature));
        }

        private bool running;
        private int requests;

        /// <summary>
        /// Queues the reading of the source's data in the buffer element bufferId; callback gets it
        /// (no data when the element is gone or the node was cancelled) on the node's worker thread.
        /// </summary>
        public void Request(IChannelSource source, uint bufferId, TestResultCallback callback)
        {
            BufferElement element = parent.manager.GetElement(bufferId);
            ItemHeader header = new ItemHeader();
            header.SequenceId = bufferId;
            QueuedItem item = new QueuedItem(source, callback, header);
            if (element == null)
            {
                Enqueue(item);
                return;
            }
            lock (mutex)
                requests++;
            element.a(new SampleRequest((uint)element.GetSize()), delegate(CaptureSignature signature)
            {
                header.Signature = signature;
                lock (mutex)
                    requests--;
                Enqueue(item);
            }, false);
        }

        private void Enqueue(QueuedItem item)
        {
            lock (mutex)
            {
                queue.Enqueue(item);
                if (running)
                    Monitor.PulseAll(mutex);
                else
                    StartQueue();
            }
        }

        /// <summary>
        /// Runs the queue on a pool thread; once the node is disposed a null entry ends it.
        /// </summary>
        private void StartQueue()
        {
            running = true;
            if (!active)
                queue.Enqueue(null);
            ThreadPool.QueueUserWorkItem(RunQueue);
        }

        private void RunQueue(object state)
        {
            Synchronise(state);
            lock (mutex)
            {
                running = false;
                if (queue.Count > 0)
                    StartQueue();
            }
            this.CheckFinished();
        }

        private partial class QueuedItem
        {
            public readonly ItemHeader Header;

            public QueuedItem(IChannelSource buffer, TestResultCallback callback, ItemHeader header)
            {
                Buffer = buffer;
                Frame = buffer.DataSource;
                Callback = callback;
                Header = header;
            }
        }

        private class ItemHeader
        {
            public uint SequenceId;
            public volatile bool Reached;
            public CaptureSignature Signature;
        }
    }
}
