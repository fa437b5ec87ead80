/*
 * The Coupling and Range setters store nothing: they send the value through the channel's counter
 * feature, and the cached fields change only when the feature calls back through
 * IInputRangeSetter. Reading right after setting can therefore still give the old value.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Velbebex.Common.DalDefinitions;

/// <summary>
/// A channel's frequency counter input: its coupling and range, set through the features of
/// the counter (83 range, 84 coupling).
/// </summary>
internal class FreqCounter : IFreqCounterConfig, IInputRangeSetter
{
    private const int RangeFeature = 83;
    private const int CouplingFeature = 84;

    private readonly IDeviceModel parent;
    private readonly int channel;
    private Coupling coupling;
    private ChannelConfig range;

    public FreqCounter(IDeviceModel parent, int channel)
    {
        this.parent = parent;
        this.channel = channel;
    }

    /// <summary>
    /// Returns an empty list when the model has no features or the feature is missing or of another
    /// type.
    /// </summary>
    private List<T> Choices<T>(int number)
    {
        FeatureSet features = parent.GetFeatures();
        IFeatureHandle<T> feature = features == null ? null : features.Find(FeatureId.a(number, channel)) as IFeatureHandle<T>;
        return feature == null ? new List<T>() : feature.QueryList(parent);
    }

    public ReadOnlyCollection<Coupling> CouplingChoices
    {
        get { return Choices<Coupling>(CouplingFeature).AsReadOnly(); }
    }

    public Coupling Coupling
    {
        get { return coupling; }
        set { Send(CouplingFeature, value); }
    }

    public ReadOnlyCollection<ChannelConfig> RangeChoices
    {
        get { return Choices<ChannelConfig>(RangeFeature).AsReadOnly(); }
    }

    public ChannelConfig Range
    {
        get { return range; }
        set { Send(RangeFeature, value); }
    }

    private void Send<T>(int number, T value)
    {
        FeatureSet features = parent.GetFeatures();
        // With no features, the value is dropped without error.
        if (features != null)
        {
            features.a(FeatureId.a(number, channel), parent, value);
        }
    }

    /// <summary>
    /// Sends the defaults' values again (always when force).
    /// </summary>
    public void Configure(DeviceDefaults defaults, bool force)
    {
        // Defaults are read from the entries numbered 17 and 14, not from the counter's own 84 and
        // 83. The casts assume both entries exist with these types.
        Coupling defaultCoupling = (Coupling)defaults.a(FeatureId.a(17, channel));
        ChannelConfig defaultRange = (ChannelConfig)defaults.a(FeatureId.a(14, channel));
        if (force || coupling != defaultCoupling)
        {
            Send(CouplingFeature, defaultCoupling);
        }
        // Static Equals also handles a null range before the first callback.
        if (force || !Equals(range, defaultRange))
        {
            Send(RangeFeature, defaultRange);
        }
    }

    public void SetDefaults()
    {
        if (parent.Device != null)
        {
            Configure(parent.Device.Defaults, true);
        }
    }

    public IFreqCounterConfig Clone(IDeviceModel newParent)
    {
        // Copies the cached values without sending them to the device.
        FreqCounter copy = new FreqCounter(newParent, channel);
        copy.coupling = coupling;
        copy.range = range;
        return copy;
    }

    bool IInputRangeSetter.SetCouplingMode(Coupling newValue)
    {
        // Returns whether the value changed so the caller can record a change.
        bool changed = coupling != newValue;
        coupling = newValue;
        return changed;
    }

    bool IInputRangeSetter.SetRange(ChannelConfig newValue)
    {
        bool changed = !Equals(range, newValue);
        range = newValue;
        return changed;
    }
}
