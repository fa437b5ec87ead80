/*
 * Implements the device and data-source interfaces with members that do nothing. Queries return
 * null, false or zero, and void calls return without effect. The capture and polling entry points
 * throw instead of starting work. A caller can detect that capture is unavailable only through
 * CanCapture returning false, and only for GetTimeIndex through CanQueryTimeIndex.
 */
using System;

public class CaptureDevice : IDevice, IDataSource, IDisposable
{
    #region IDevice Members

    /// <summary>
    /// Returns null whatever doGlobalSettingsReset is, so callers get no device model to pass to
    /// the other members.
    /// </summary>
    public IDeviceModel CreateModel(bool doGlobalSettingsReset)
    {
        return null;
    }

    public FeatureSet Features
    {
        get { return null; }
    }

    /// <summary>
    /// Both BeginCapture overloads and EtsPoll throw InvalidOperationException rather than
    /// returning an IAsyncResult, so no callback is ever invoked.
    /// </summary>
    public IAsyncResult BeginCapture(IDeviceModel deviceModel, AsyncCallback callback, ProgressiveCapture progressiveBuffer)
    {
        throw new InvalidOperationException();
    }

    public IAsyncResult BeginCapture(IDeviceModel deviceModel, AsyncCallback callback)
    {
        throw new InvalidOperationException();
    }

    public void CancelCapture()
    {
    }

    public bool CanCapture(IDeviceModel deviceModel)
    {
        return false;
    }

    public IAsyncResult EtsPoll(IDeviceModel deviceModel, AsyncCallback callback)
    {
        throw new InvalidOperationException();
    }

    public void RequestData(ObservableFlag cancelFlag, IDeviceModel deviceModel, DataDelivery.DataCallback callback, DataRequest dataRequest, ushort segmentIndex)
    {
    }

    public DeviceHandle2 Handle
    {
        // The getter always returns null and the setter discards its value, so an assigned handle
        // cannot be read back.
        get { return null; }
        set { }
    }

    public DeviceDefaults Defaults
    {
        get { return null; }
    }

    public CapabilitySet ChannelMap
    {
        get { return null; }
    }

    public ISiggenController SiggenController(int i)
    {
        return null;
    }

    public ILedController LedController
    {
        get { return null; }
    }

    public DigitalIoController DigitalIoController(int i)
    {
        return null;
    }

    public int NumSiggens
    {
        get { return 0; }
    }

    public ProbeState InteractionController
    {
        get { return null; }
    }

    public void CancelDataRequests()
    {
    }

    public void SiggenConfigure()
    {
    }

    /// <summary>
    /// Throws NotSupportedException; CanQueryTimeIndex returns false so callers can check before
    /// calling.
    /// </summary>
    public int GetTimeIndex(double time)
    {
        throw new NotSupportedException();
    }

    public bool CanQueryTimeIndex
    {
        get { return false; }
    }

    public void ReconnectDirectConfigure(IDeviceModel deviceModel)
    {
    }

    public void StartPingTimer(bool doPing, bool restart)
    {
    }

    /// <summary>
    /// Handlers passed to add are discarded, so this event never fires and remove has nothing to
    /// undo.
    /// </summary>
    public event Action<bool> DoReconnectRequested
    {
        add { }
        remove { }
    }

    #endregion

    public void Dispose()
    {
    }
}
