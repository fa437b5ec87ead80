/*
 * Subclasses supply configuring, capturing, stopping, data collection, pinging and ADC limits, and
 * this base wires them into the asynchronous calls the program makes. BeginCapture configures and
 * captures on a task and reports through the callback, RequestData collects a buffer on a pool
 * thread, and StartPingTimer checks the unit every second and raises DoReconnectRequested when a
 * ping fails. The cancelled flag is shared by capture and data requests: CancelCapture and
 * CancelDataRequests set it, and only BeginCapture clears it. Configure queues changes while a
 * model suspends notification and otherwise sends them at once.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// What every device driver shares: its feature set, defaults and channel map, the settings model
/// it creates, and capture and data requests run off the caller's thread.
/// </summary>
public abstract class DriverBase : IDevice, IDataCollector, IProgressiveBlockSink
{
    /// <summary>
    /// Null until a driver assigns it; Features hands it out as a plain FeatureSet.
    /// </summary>
    internal FeatureRegistry featureRegistry;
    protected DeviceDefaults defaults = new DeviceDefaults();
    protected CapabilitySet capabilities;
    private DeviceHandle2 deviceHandle;
    private DeviceIdentity identity;
    private readonly ProbeState interaction = new ProbeState();
    private System.Threading.Timer pingTimer;
    /// <summary>
    /// Volatile because caller threads set it while a capture task reads it through Cancelled.
    /// </summary>
    private volatile bool cancelled;

    public event Action<bool> DoReconnectRequested;

    protected void SetHandle(DeviceHandle2 handle)
    {
        deviceHandle = handle;
    }

    protected void SetIdentity(DeviceIdentity identity)
    {
        this.identity = identity;
    }

    public DeviceIdentity Identity
    {
        get { return identity; }
    }

    public virtual DeviceHandle2 Handle
    {
        get { return deviceHandle; }
        set { deviceHandle = value; }
    }

    public FeatureSet Features
    {
        get { return featureRegistry; }
    }

    public DeviceDefaults Defaults
    {
        get { return defaults; }
    }

    public CapabilitySet ChannelMap
    {
        get { return capabilities; }
    }

    public int NumChannels
    {
        // Zero before a driver sets capabilities; otherwise the count that CountWithFlagOne gives
        // for the channel map.
        get { return capabilities == null ? 0 : capabilities.CountWithFlagOne(); }
    }

    public IDeviceModel CreateModel(bool doGlobalSettingsReset)
    {
        // Each call makes a new model bound to this driver.
        DeviceModel model = new DeviceModel();
        model.SetDevice(this, doGlobalSettingsReset);
        return model;
    }

    /// <summary>
    /// Sends the model's settings again after a feature changed.
    /// </summary>
    internal void Configure(IDeviceModel deviceModel, ChangeCategories changed)
    {
        DeviceModel model = deviceModel as DeviceModel;
        // A model that is not a DeviceModel skips the suspension check. A model bound to another
        // device is ignored, so nothing is sent to the wrong unit.
        if (model != null && model.IsNotifySuspended)
        {
            model.AddPendingChanges(changed);
        }
        else if (deviceModel.Device == this)
        {
            DirectConfigure(deviceModel);
        }
    }

    protected abstract void DirectConfigure(IDeviceModel deviceModel);

    /// <summary>
    /// The ADC counts of the bottom and top of an input range.
    /// </summary>
    internal abstract int MinAdcCounts { get; }

    internal abstract int MaxAdcCounts { get; }

    protected abstract int NumBlockSamples { get; }

    /// <summary>
    /// Runs one capture with the model's settings and waits for the unit to finish it.
    /// </summary>
    protected abstract void RunCapture(IDeviceModel deviceModel);

    protected abstract void StopCapture();

    public abstract void CollectData(ref DataBuffer data, IDeviceModel deviceModel, uint startSample, uint count, uint downSampleRatio, ushort segmentIndex, ObservableFlag cancel);

    protected virtual DataBuffer DoCreateDownloadedData(IDeviceModel deviceModel, uint requestLength, DataRequestType type)
    {
        return new DataBuffer(deviceModel, 0, requestLength);
    }

    public IAsyncResult BeginCapture(IDeviceModel deviceModel, AsyncCallback callback)
    {
        return BeginCapture(deviceModel, callback, null);
    }

    /// <summary>
    /// With a progressive buffer the capture streams partial blocks into it until it is complete.
    /// </summary>
    public IAsyncResult BeginCapture(IDeviceModel deviceModel, AsyncCallback callback, ProgressiveCapture progressiveBuffer)
    {
        cancelled = false;
        Task task = Task.Factory.StartNew(delegate
        {
            // Settings reach the unit before capturing starts. In progressive mode RunCapture is
            // not called; instead the buffer drives the capture through this object's
            // IProgressiveBlockSink members.
            DirectConfigure(deviceModel);
            if (progressiveBuffer != null)
            {
                progressiveBuffer.StartProgressive(this);
            }
            else
            {
                RunCapture(deviceModel);
            }
        });
        if (callback != null)
        {
            // The continuation runs however the task ended, so the callback also runs after an
            // exception and must inspect the task it receives.
            task.ContinueWith(delegate { callback(task); });
        }
        return task;
    }

    public IAsyncResult EtsPoll(IDeviceModel deviceModel, AsyncCallback callback)
    {
        // Polls by running an ordinary capture.
        return BeginCapture(deviceModel, callback);
    }

    public void CancelCapture()
    {
        cancelled = true;
        // The flag is set before stopping, so capture code woken by StopCapture already sees
        // Cancelled as true.
        StopCapture();
    }

    protected bool Cancelled
    {
        get { return cancelled; }
    }

    public bool CanCapture(IDeviceModel deviceModel)
    {
        // All four must hold: the model belongs to this driver, something in it is active, and a
        // handle exists and is in use.
        return deviceModel.Device == this && deviceModel.AnyActive && Handle != null && Handle.IsInUse();
    }

    public void RequestData(ObservableFlag cancelFlag, IDeviceModel deviceModel, DataDelivery.DataCallback callback, DataRequest dataRequest, ushort segmentIndex)
    {
        ThreadPool.QueueUserWorkItem(delegate
        {
            // Integer division sizes the buffer: Count 1000 with ratio 3 gives 333. A ratio of 0
            // throws on the pool thread.
            DataBuffer data = DoCreateDownloadedData(deviceModel, dataRequest.Count / dataRequest.DownSampleRatio, dataRequest.Type);
            CollectData(ref data, deviceModel, dataRequest.StartSample, dataRequest.Count, dataRequest.DownSampleRatio, segmentIndex, cancelFlag);
            // Only the request's own flag suppresses delivery, not the shared cancelled field; a
            // null flag always delivers.
            if (cancelFlag == null || !cancelFlag.Flag)
            {
                callback(data);
            }
        });
    }

    public void CancelDataRequests()
    {
        // Sets the shared flag that CancelCapture also sets; requests already queued still finish
        // as RequestData describes.
        cancelled = true;
    }

    public int GetTimeIndex(double time)
    {
        throw new NotSupportedException();
    }

    public bool CanQueryTimeIndex
    {
        get { return false; }
    }

    public virtual ISiggenController SiggenController(int channel)
    {
        return null;
    }

    public virtual int NumSiggens
    {
        get { return 0; }
    }

    public ILedController LedController
    {
        get { return null; }
    }

    public virtual DigitalIoController DigitalIoController(int channel)
    {
        return null;
    }

    public ProbeState InteractionController
    {
        get { return interaction; }
    }

    public void ReconnectDirectConfigure(IDeviceModel deviceModel)
    {
        DirectConfigure(deviceModel);
    }

    /// <summary>
    /// Pings the unit every second; a unit that stops answering asks for a reconnect.
    /// </summary>
    public void StartPingTimer(bool doPing, bool restart)
    {
        if (!doPing)
        {
            if (pingTimer != null)
            {
                pingTimer.Dispose();
                pingTimer = null;
            }
            return;
        }
        // An existing timer is kept unless restart is true, in which case it is disposed and
        // replaced.
        if (pingTimer == null || restart)
        {
            if (pingTimer != null)
            {
                pingTimer.Dispose();
            }
            pingTimer = new System.Threading.Timer(delegate
            {
                // Runs on a timer thread, first after one second. A failing unit raises the
                // request once per tick until pinging stops.
                if (!Ping() && DoReconnectRequested != null)
                {
                    DoReconnectRequested(true);
                }
            }, null, 1000, 1000);
        }
    }

    protected abstract bool Ping();

    public virtual void SiggenConfigure()
    {
    }

    public abstract void StartProgressiveBlock(ProgressiveBlockRequest setup);

    public abstract void CollectLatest(CaptureBuffer data);

    public virtual void CompleteBlock(bool setStopAfterCapture)
    {
        // The default ignores setStopAfterCapture and just stops.
        StopCapture();
    }

    /// <summary>
    /// Drivers that fill a progressive capture themselves override this; others return false and
    /// deliver through CollectLatest.
    /// </summary>
    public virtual bool DirectCollectProgressiveData(ProgressiveCapture progressiveBlockBuffer, int numberOfSamples)
    {
        return false;
    }

    public abstract int NumStreamingValues();

    public void Dispose()
    {
        // Stops pinging first so the timer no longer uses the handle once it is released.
        StartPingTimer(false, false);
        if (Handle != null)
        {
            Handle.Release();
        }
    }
}
