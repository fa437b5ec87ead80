using System.Threading;

/// <summary>
/// The jobs run on a window's device, one at a time on a pool thread; Cancel stops the running one.
/// </summary>
internal class DeviceSession
{
    private readonly object syncRoot = new object();
    private IJob current;
    private TypedEventHandler<IJob, bool> finished;

    /// <summary>
    /// Returns false, starting nothing, while another job runs; finished is called once the job
    /// has ended and the session is free again.
    /// </summary>
    public bool Run(IJob job, TypedEventHandler<IJob, bool> finished)
    {
        lock (syncRoot)
        {
            if (current != null)
            {
                return false;
            }
            current = job;
            this.finished = finished;
        }
        job.Finished += OnFinished;
        ThreadPool.QueueUserWorkItem(delegate { job.Go(); });
        return true;
    }

    public void Cancel()
    {
        IJob job;
        lock (syncRoot)
        {
            job = current;
            current = null;
        }
        if (job != null)
        {
            job.Finished -= OnFinished;
            job.Cancel();
        }
    }

    private void OnFinished(IJob job, bool result)
    {
        job.Finished -= OnFinished;
        TypedEventHandler<IJob, bool> callback;
        lock (syncRoot)
        {
            if (current != job)
            {
                return;
            }
            current = null;
            callback = finished;
        }
        callback(job, result);
    }
}
