/*
 * Settings model for one device. It groups the capture, sampling, channel, logic-analyser,
 * trigger, memory, signal-generator, LED, digital I/O and interaction configs, and it can start
 * captures on its attached IDevice and be copied. MemoryConfig and SamplingConfig take such a
 * model as their parent, read its trigger mode and feature set, and lock on its Lock.
 */
using System;
using Velbebex.Common;
using Velbebex.Common.Dal;
using Velbebex.Common.Dal.Settings;
using System.Collections.ObjectModel;

public interface IDeviceModel
{
    /// <summary>
    /// Attaches a device; the flag asks for a global settings reset, in the same way as the flag
    /// passed to IDevice.CreateModel.
    /// </summary>
    void SetDevice(IDevice device, bool doGlobalSettingsReset);

    System.IAsyncResult BeginCapture(System.AsyncCallback callback, ProgressiveCapture progressiveBuffer);

    System.IAsyncResult BeginCapture(System.AsyncCallback callback);

    void CancelCapture();

    System.IAsyncResult EtsPoll(System.AsyncCallback callback);

    bool CanCapture {
        get;
    }

    ICaptureConfig CaptureConfig {
        get;
    }

    ISamplingConfig SamplingConfig {
        get;
    }

    IChannelConfig ChannelConfig(int channel);

    ILogicAnalyserPort LogicAnalyser(int port);

    ITriggerConfig TriggerConfig {
        get;
    }

    IMemoryConfig MemoryConfig {
        get;
    }

    ISiggenConfig SiggenConfig(int channel);

    ILedConfig LedConfig {
        get;
    }

    ReadOnlyCollection<IDigitalIo> DigitalIoConfigs {
        get;
    }

    IInteractionConfig InteractionConfig {
        get;
    }

    /// <summary>
    /// The config types lock on this monitor object whenever they write their fields.
    /// </summary>
    object Lock {
        get;
    }

    IDeviceModel Copy();

    IDeviceModel ReadOnlyCopy();

    IDeviceModel WorkingCopy();

    IDevice Device {
        get;
    }

    void SuspendNotify();

    void ResumeNotify();

    bool IsConnected {
        get;
    }

    FeatureSet GetFeatures();

    DeviceIdentity DeviceIdentifier {
        get;
    }

    SiggenStyle SiggenStyle {
        get;
    }

    int NumChannels {
        get;
    }

    bool AnyActive {
        get;
    }

    ISamProbeConfig SAMChannelConfig {
        get;
    }

    IConfigParent WorkingCopyParent {
        get;
    }

    event Action<int> ProbeChanged;

    void OnProbeChanged(int channel);

    int NumLogicAnalysers {
        get;
    }

    void Unhook();
}
