using System;
using System.Collections.Generic;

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
                if (finished || active || wip != null || queue.Count > 0 || dependents.Count > 0)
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

        private partial class QueuedItem
        {
            public readonly ItemHeader Header;
        }

        private class ItemHeader
        {
            public uint SequenceId;
            public volatile bool Reached;
            public CaptureSignature Signature;
        }
    }
}
