using System.Collections.Generic;

internal sealed partial class DataDispatcher
{
    /// <summary>
    /// Publishes the window's current element to its receivers; the synchroniser tells when they
    /// are done with it.
    /// </summary>
    public DataDispatcher(AcquisitionContext context, BufferSynchroniser synchroniser)
    {
        this.context = context;
        this.synchroniser = synchroniser;
        this.receivers = new List<IDataReceiver>();
        this.syncRoot = new object();
    }

    public void Dispose()
    {
        lock (syncRoot)
        {
            if (!disposed)
            {
                receivers.Clear();
                disposed = true;
            }
        }
    }
}
