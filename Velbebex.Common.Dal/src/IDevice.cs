/*
 * Contract for a connected instrument that is also an IDataSource and must be disposed. It creates
 * IDeviceModel instances that hold settings, starts, polls and cancels captures asynchronously
 * against such a model, and hands out per-channel signal generator and digital I/O controllers
 * along with LED and probe interaction controllers.
 */
using System;
public interface IDevice : IDataSource, System.IDisposable
{
    event Action<bool> DoReconnectRequested;

    IDeviceModel CreateModel(bool doGlobalSettingsReset);

    FeatureSet Features {
        get;
    }

    DeviceHandle2 Handle { get; set; }

    DeviceDefaults Defaults {
        get;
    }

    CapabilitySet ChannelMap {
        get;
    }

    ISiggenController SiggenController(int channel);

    ILedController LedController {
        get;
    }

    DigitalIoController DigitalIoController(int channel);

    ProbeState InteractionController {
        get;
    }

    int NumSiggens {
        get;
    }

    /// <summary>
    /// Begins a capture with the settings in deviceModel and returns an IAsyncResult; this overload
    /// also takes a ProgressiveCapture buffer.
    /// </summary>
    System.IAsyncResult BeginCapture(IDeviceModel deviceModel, System.AsyncCallback callback, ProgressiveCapture progressiveBuffer);

    System.IAsyncResult BeginCapture(IDeviceModel deviceModel, System.AsyncCallback callback);

    void CancelCapture();

    bool CanCapture(IDeviceModel deviceModel);

    System.IAsyncResult EtsPoll(IDeviceModel deviceModel, System.AsyncCallback callback);

    void CancelDataRequests();

    void ReconnectDirectConfigure(IDeviceModel deviceModel);

    void StartPingTimer(bool doPing, bool restart);

    void SiggenConfigure();
}
