/*
 * Holds one device's capture settings as a set of config objects, each built with this model as
 * its parent and sharing its Lock. SetDevice builds them from the device. Copies clone each one
 * under the source's lock, and a working copy also keeps its source as WorkingCopyParent. While
 * SuspendNotify is in force, changes collect in pendingChanges, and the outermost ResumeNotify
 * passes them to the device in a single Configure call. Capture calls go straight to the attached
 * device, with the model as their configuration.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Velbebex.Common.Dal;

/// <summary>
/// The settings of one device: the config objects for channels, sampling, trigger, memory and
/// probe, all sharing Lock. Settings go to the device through its features; while notification is
/// suspended the device is configured once, on resume.
/// </summary>
public class DeviceModel : IDeviceModel, IConfigParent, ICaptureConfig
{
    /// <summary>
    /// Guards suspendCount, pendingChanges and the rebuild in SetDevice; exposed as Lock.
    /// </summary>
    private readonly object syncRoot;
    private readonly DeviceModel workingCopyParent;
    private IDevice device;
    /// <summary>
    /// Starts empty rather than null so NumChannels, AnyActive and ChannelConfig work before
    /// SetDevice.
    /// </summary>
    private IChannelConfig[] channels = new IChannelConfig[0];
    private ISamplingConfig samplingConfig;
    private ITriggerConfig triggerConfig;
    private IMemoryConfig memoryConfig;
    private IInteractionConfig interactionConfig;
    private ReadOnlyCollection<IDigitalIo> digitalIoConfigs = new List<IDigitalIo>().AsReadOnly();
    private ReadOnlyCollection<ILogicAnalyserPort> logicAnalysers = new List<ILogicAnalyserPort>().AsReadOnly();
    private global::LedConfig ledConfig;
    /// <summary>
    /// Nesting depth of SuspendNotify calls; changes are sent only when it drops back to zero.
    /// </summary>
    private int suspendCount;
    /// <summary>
    /// Change categories gathered while suspended, OR-ed together and cleared when sent.
    /// </summary>
    private ChangeCategories pendingChanges;

    public event Action<int> ProbeChanged;

    public DeviceModel()
    {
        syncRoot = new object();
    }

    private DeviceModel(DeviceModel copyFrom, DeviceModel workingCopyParent)
    {
        syncRoot = new object();
        this.workingCopyParent = workingCopyParent;
        // The device reference is shared, not cloned, so copies drive the same device; suspend
        // depth and pending changes start fresh.
        device = copyFrom.device;
        // Holding the source's lock gives a consistent snapshot. The source must already have been
        // set up by SetDevice, because the sampling, trigger, memory and interaction configs are
        // cloned without null checks.
        lock (copyFrom.Lock)
        {
            channels = new IChannelConfig[copyFrom.channels.Length];
            for (int i = 0; i < channels.Length; i++)
            {
                channels[i] = copyFrom.channels[i].Clone(this);
            }
            logicAnalysers = copyFrom.logicAnalysers.Select(port => port.Clone(this)).ToList().AsReadOnly();
            samplingConfig = copyFrom.samplingConfig.Clone(this);
            triggerConfig = copyFrom.triggerConfig.Clone(this);
            memoryConfig = copyFrom.memoryConfig.Clone(this);
            interactionConfig = copyFrom.interactionConfig.Clone(this);
            List<IDigitalIo> lines = new List<IDigitalIo>();
            foreach (IDigitalIo line in copyFrom.digitalIoConfigs)
            {
                lines.Add(line.Clone(this));
            }
            digitalIoConfigs = lines.AsReadOnly();
            // The LED config is the one config SetDevice may leave null, so it alone is checked.
            ledConfig = copyFrom.ledConfig == null ? null : copyFrom.ledConfig.Clone(this);
            UseMissingDataValue = copyFrom.UseMissingDataValue;
        }
    }

    /// <summary>
    /// Attaches the device and builds the config objects from its defaults.
    /// </summary>
    public void SetDevice(IDevice device, bool doGlobalSettingsReset)
    {
        lock (syncRoot)
        {
            this.device = device;
            // Suspending inside the lock batches every change made while building into one
            // Configure. Because Monitor is reentrant, the ResumeNotify in finally re-enters this
            // lock, and Configure runs while the lock is still held.
            SuspendNotify();
            try
            {
                // A null ChannelMap gives a model with no analogue channels.
                int numChannels = device.ChannelMap == null ? 0 : device.ChannelMap.CountWithFlagOne();
                channels = new IChannelConfig[numChannels];
                for (int i = 0; i < numChannels; i++)
                {
                    channels[i] = new AnalogChannel(this, i);
                }
                // A logic analyser port for each port the device offers an enable for; the trigger
                // configuration counts their inputs, so they come first.
                List<ILogicAnalyserPort> ports = new List<ILogicAnalyserPort>();
                // Indices are probed upward from 0, and the loop stops at the first index that
                // fails, so ports are numbered contiguously. For example, if the check first fails
                // at index 2, ports 0 and 1 are built.
                while (device.Features.a(FeatureId.a(LogicAnalyserPort.EnabledFeature, ports.Count)))
                {
                    ports.Add(new LogicAnalyserPort(this, ports.Count));
                }
                logicAnalysers = ports.AsReadOnly();
                samplingConfig = new SamplingConfig(this);
                triggerConfig = new TriggerConfiguration(this);
                memoryConfig = new MemoryConfig(this);
                interactionConfig = new ProbeChannel(this);
                // A digital I/O line for each line the device offers a direction for.
                List<IDigitalIo> lines = new List<IDigitalIo>();
                while (device.Features.a(FeatureId.a(71, lines.Count)))
                {
                    lines.Add(new DigitalIo(lines.Count, this));
                }
                digitalIoConfigs = lines.AsReadOnly();
                ledConfig = device.Features.a(FeatureId.a(global::LedConfig.EnabledFeature)) ? new global::LedConfig(this) : null;
                // Marking Voltage makes sure the final resume sends at least one Configure,
                // provided this is the outermost suspension.
                pendingChanges |= ChangeCategories.Voltage;
            }
            finally
            {
                ResumeNotify();
            }
        }
    }

    /// <summary>
    /// Each capture call dereferences device, so it requires SetDevice to have run and Unhook not
    /// to have.
    /// </summary>
    public IAsyncResult BeginCapture(AsyncCallback callback, ProgressiveCapture progressiveBuffer)
    {
        return device.BeginCapture(this, callback, progressiveBuffer);
    }

    public IAsyncResult BeginCapture(AsyncCallback callback)
    {
        return device.BeginCapture(this, callback);
    }

    public void CancelCapture()
    {
        device.CancelCapture();
    }

    public IAsyncResult EtsPoll(AsyncCallback callback)
    {
        return device.EtsPoll(this, callback);
    }

    public bool CanCapture
    {
        get { return device != null && device.CanCapture(this); }
    }

    public ICaptureConfig CaptureConfig
    {
        get { return this; }
    }

    public bool UseMissingDataValue { get; set; }

    public ILogicAnalyserPort PortSetting(int port)
    {
        return LogicAnalyser(port);
    }

    IChannelConfig ICaptureConfig.a(int channel)
    {
        return ChannelConfig(channel);
    }

    public ISamplingConfig SamplingConfig
    {
        get { return samplingConfig; }
    }

    public IChannelConfig ChannelConfig(int channel)
    {
        // Out-of-range indices, including negative ones, return null instead of throwing.
        return channel >= 0 && channel < channels.Length ? channels[channel] : null;
    }

    public ILogicAnalyserPort LogicAnalyser(int port)
    {
        return port >= 0 && port < logicAnalysers.Count ? logicAnalysers[port] : null;
    }

    public ITriggerConfig TriggerConfig
    {
        get { return triggerConfig; }
    }

    public IMemoryConfig MemoryConfig
    {
        get { return memoryConfig; }
    }

    public ISiggenConfig SiggenConfig(int channel)
    {
        // Null when there is no device, when the index is at or past NumSiggens, or when the
        // controller does not implement ISiggenConfig.
        return device == null || channel >= device.NumSiggens ? null : device.SiggenController(channel) as ISiggenConfig;
    }

    public ILedConfig LedConfig
    {
        get { return ledConfig; }
    }

    public ReadOnlyCollection<IDigitalIo> DigitalIoConfigs
    {
        get { return digitalIoConfigs; }
    }

    public IInteractionConfig InteractionConfig
    {
        get { return interactionConfig; }
    }

    public object Lock
    {
        get { return syncRoot; }
    }

    public IDeviceModel Copy()
    {
        return new DeviceModel(this, null);
    }

    /// <summary>
    /// Builds the same detached copy as Copy, with no working-copy parent.
    /// </summary>
    public IDeviceModel ReadOnlyCopy()
    {
        return new DeviceModel(this, null);
    }

    public IDeviceModel WorkingCopy()
    {
        return new DeviceModel(this, this);
    }

    public IDevice Device
    {
        get { return device; }
    }

    public void SuspendNotify()
    {
        lock (syncRoot)
        {
            suspendCount++;
        }
    }

    /// <summary>
    /// The last resume sends what changed while notification was suspended.
    /// </summary>
    public void ResumeNotify()
    {
        ChangeCategories changed = ChangeCategories.None;
        lock (syncRoot)
        {
            // The count is only decremented while positive, so an extra ResumeNotify is ignored.
            // For example, after two suspends, the first resume (2 to 1) sends nothing and the
            // second (1 to 0) sends everything gathered.
            if (suspendCount > 0 && --suspendCount == 0)
            {
                changed = pendingChanges;
                pendingChanges = ChangeCategories.None;
            }
        }
        // Configure runs after this method's own lock is released. If the device is not a
        // DriverBase, the gathered changes are cleared without being sent.
        DriverBase driver = device as DriverBase;
        if (changed != ChangeCategories.None && driver != null)
        {
            driver.Configure(this, changed);
        }
    }

    internal bool IsNotifySuspended
    {
        get { return suspendCount > 0; }
    }

    internal void AddPendingChanges(ChangeCategories changed)
    {
        lock (syncRoot)
        {
            pendingChanges |= changed;
        }
    }

    public bool IsConnected
    {
        get { return device != null; }
    }

    public FeatureSet GetFeatures()
    {
        return device == null ? null : device.Features;
    }

    public DeviceIdentity DeviceIdentifier
    {
        get { return device == null || device.Handle == null ? null : device.Handle.Identity; }
    }

    public SiggenStyle SiggenStyle
    {
        // Any generator at all reports BuiltIn; the result is None only when there is no device or
        // it has no generators.
        get { return device == null || device.NumSiggens == 0 ? SiggenStyle.None : SiggenStyle.BuiltIn; }
    }

    public int NumChannels
    {
        get { return channels.Length; }
    }

    public bool AnyActive
    {
        get
        {
            foreach (IChannelConfig channel in channels)
            {
                if (channel.Enabled)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public ISamProbeConfig SAMChannelConfig
    {
        get
        {
            foreach (IChannelConfig channel in channels)
            {
                // Returns the first channel that supports SAM probe settings, or null if none
                // does.
                ISamProbeConfig sam = channel as ISamProbeConfig;
                if (sam != null)
                {
                    return sam;
                }
            }
            return null;
        }
    }

    public IConfigParent WorkingCopyParent
    {
        get { return workingCopyParent; }
    }

    public void OnProbeChanged(int channel)
    {
        // Copying to a local keeps the call from seeing null if Unhook clears the event between
        // the check and the call.
        Action<int> handler = ProbeChanged;
        if (handler != null)
        {
            handler(channel);
        }
    }

    public int NumLogicAnalysers
    {
        get { return logicAnalysers.Count; }
    }

    /// <summary>
    /// Detaches the model from its device.
    /// </summary>
    public void Unhook()
    {
        // Afterwards IsConnected and CanCapture are false and the capture calls would throw, but
        // the config objects stay in place.
        ProbeChanged = null;
        device = null;
    }
}
