using Velbebex.Common.Dal;

/// <summary>
/// The window's run loop: while active, a capture job runs on the device each time the capture-rate
/// timer elapses, its samples become the newest buffer element and are published; while stopped,
/// the device is pinged instead.
/// </summary>
internal partial class DevicePingMonitor
{
    private PingHandler pingHandler;

    public DevicePingMonitor(CaptureWindow2 captureWindow, AcquisitionContext context, DataDispatcher dispatcher, DataPool dataPool, DataSource dataSource)
    {
        this.captureWindow = captureWindow;
        this.context = context;
        this.dispatcher = dispatcher;
        this.dataPool = dataPool;
        this.dataSource = dataSource;
        this.session = new DeviceSession();
        this.syncRoot = new object();
        this.timerLock = new object();
        this.timer = new System.Timers.Timer();
        this.timer.AutoReset = false;
        this.timer.Elapsed += OnTimerElapsed;
        this.pingHandler = new PingHandler(this.OnPing);
    }

    public void Start()
    {
        lock (syncRoot)
        {
            if (disposed || isActive)
            {
                return;
            }
            stopping = false;
            notifyOnPing = true;
            timerElapsed = false;
            Activate();
        }
        StartTimer();
    }

    public void Stop()
    {
        lock (syncRoot)
        {
            if (!isActive)
            {
                return;
            }
            stopping = true;
        }
        lock (timerLock)
        {
            timer.Stop();
        }
        session.Cancel();
        Deactivate();
    }

    public void Dispose()
    {
        lock (syncRoot)
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
        }
        Stop();
        lock (timerLock)
        {
            timer.Dispose();
        }
    }

    private void StartTimer()
    {
        lock (timerLock)
        {
            if (!disposed)
            {
                timer.Interval = CaptureRateSettings.CurrentIntervalMs();
                timer.Start();
            }
        }
    }

    /// <summary>
    /// Once stopped, the device is pinged again so a lost unit is noticed.
    /// </summary>
    private void Deactivate()
    {
        lock (syncRoot)
        {
            deactivating = true;
            isActive = false;
            activated = false;
            dispatcher.Forced = false;
            timerElapsed = false;
            this.StartPing();
        }
    }

    private void OnPing(int value)
    {
        session.Run(new CaptureWorker(captureWindow, this.OnCaptured), this.OnCaptureFinished);
    }

    private void OnCaptured(CaptureData data)
    {
        context.AddElement(new DataCacheAdapter(captureWindow.CloneReadOnly(), dataPool, dataSource, data));
        dispatcher.PublishCaptured(true, false);
    }

    /// <summary>
    /// A single-shot trigger or a failed capture ends the run; otherwise the next capture follows
    /// after the capture-rate interval.
    /// </summary>
    private void OnCaptureFinished(IJob job, bool result)
    {
        lock (syncRoot)
        {
            if (!isActive || stopping)
            {
                return;
            }
            if (!result || captureWindow.GetTriggerController().TriggerConfig.CurrentMode == TriggerMode.Single)
            {
                Deactivate();
                return;
            }
            timerElapsed = false;
        }
        StartTimer();
    }
}
