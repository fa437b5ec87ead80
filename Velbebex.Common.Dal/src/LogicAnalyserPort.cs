/*
 * Keeps one port's state for a model. The Enabled setter only asks the feature, and the stored
 * flag changes when SetPortEnabled is called back; the bit list and threshold flag are set
 * directly. Writes take the model's lock, and events fire outside it.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One 8-bit digital port of a mixed-signal unit. Enabled goes to the device through its feature
/// (80, indexed by port) and changes when the device reports back through IPortSetter; the enabled
/// bits and the threshold choice are the model's own. PropertyChanged carries the port number.
/// </summary>
internal class LogicAnalyserPort : ILogicAnalyserPort, IPortSetter
{
    internal const int EnabledFeature = 80;
    private const int BitsPerPort = 8;

    private readonly IDeviceModel parent;
    private readonly int port;
    private bool enabled;
    private List<int> enabledBits = new List<int>();
    private bool customThreshold;

    public event Action<int> PropertyChanged;

    public LogicAnalyserPort(IDeviceModel parent, int port)
    {
        this.parent = parent;
        this.port = port;
        // true.Equals is false for a missing or non-bool default, so without a device or a default
        // the port starts disabled.
        enabled = parent.Device != null && true.Equals(parent.Device.Defaults.a(FeatureId.a(EnabledFeature, port)));
        // All eight bits, 0 to 7, start enabled.
        for (int bit = 0; bit < BitsPerPort; bit++)
        {
            enabledBits.Add(bit);
        }
    }

    public int Port
    {
        get { return port; }
    }

    public bool Enabled
    {
        get { return enabled; }
        set
        {
            FeatureSet features = parent.GetFeatures();
            // An unchanged value is not sent, and a changed one is sent without updating enabled
            // here.
            if (features != null && value != enabled)
            {
                features.a<bool>(FeatureId.a(EnabledFeature, port), parent, value);
            }
        }
    }

    public List<int> EnabledBits
    {
        // Returns a copy, so callers cannot change the model's list outside the lock. The setter
        // copies too and always raises PropertyChanged, even for the same bits.
        get { return new List<int>(enabledBits); }
        set
        {
            lock (parent.Lock)
            {
                enabledBits = new List<int>(value);
            }
            OnPropertyChanged();
        }
    }

    public bool IsCustomThresholdSetting
    {
        get { return customThreshold; }
        set
        {
            if (customThreshold != value)
            {
                customThreshold = value;
                OnPropertyChanged();
            }
        }
    }

    public int NumChannelsInPort
    {
        get { return BitsPerPort; }
    }

    bool IPortSetter.SetPortEnabled(bool enabled)
    {
        // An unchanged value returns false and raises nothing.
        if (this.enabled == enabled)
        {
            return false;
        }
        lock (parent.Lock)
        {
            this.enabled = enabled;
        }
        OnPropertyChanged();
        return true;
    }

    public ILogicAnalyserPort Clone(IDeviceModel parent)
    {
        // The constructor reads the new parent's defaults, then the copied state overwrites them;
        // nothing is sent.
        LogicAnalyserPort copy = new LogicAnalyserPort(parent, port);
        copy.enabled = enabled;
        copy.enabledBits = new List<int>(enabledBits);
        copy.customThreshold = customThreshold;
        return copy;
    }

    private void OnPropertyChanged()
    {
        // The local copy keeps an unsubscribe between the check and the call from leaving a null
        // handler.
        Action<int> handler = PropertyChanged;
        if (handler != null)
        {
            handler(port);
        }
    }
}
