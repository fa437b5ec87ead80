using System;
using System.Threading;

unsafe partial class FftAnalyzer
{
    private readonly ICaptureData captureData;

    public event Action Completed;

    public FftAnalyzer(ICaptureData captureData, PeakResults results)
    {
        this.captureData = captureData;
        this.results = results;
        this.syncRoot = new object();
    }

    /// <summary>
    /// Finds each channel's peaks on a pool thread; Completed tells when results are ready.
    /// </summary>
    public void Start()
    {
        ThreadPool.QueueUserWorkItem(Analyze);
    }
}
