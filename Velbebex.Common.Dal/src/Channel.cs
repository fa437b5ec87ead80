/*
 * Adapts individual device settings to the IFeatureValue<T> interface so that callers can read and
 * write each one by FeatureId through an IDeviceModel. Each getter reads a read-only config on the
 * model: a channel, a digital I/O entry, the LED, sampling, trigger or interaction config, or a
 * SiggenConfig entry. Most setters cast that same config to its setter interface and return the
 * setter's bool. Per-channel features turn the FeatureId into a channel index with
 * GetChannelFromIndex, and device-wide ones ignore it. Only DigitalChannelEnabledFeature and
 * ConstantFeature keep state, and the digital enable path writes the I/O direction before it
 * enables the channel.
 */
using Velbebex.Common.Dal;
using Velbebex.Common.Dal.Settings;
using Velbebex.Common.DalDefinitions;

/// <summary>
/// The input range is read-only through this feature. Set accepts any value and always reports
/// success without writing.
/// </summary>
internal class RangeInputFeature : IFeatureValue<ChannelConfig>
{
    /// <summary>
    /// Returning null means this feature supplies no range arithmetic. The bool, enum and
    /// ChannelConfig features below do the same, while every int, uint and float feature returns a
    /// new adapter instance on each read.
    /// </summary>
    public IRangeArithmetic<ChannelConfig> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            // Voltage is the category most features here report, including the channel, sampling
            // and trigger ones. Only the digital I/O, LED, probe light and SignalGen features
            // report something else.
            return ChangeCategories.Voltage;
        }
    }

    public ChannelConfig GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        // The channel comes from featureId, and the value is read from the probe range's input
        // range, not from a field that this class can write.
        return deviceModel.ChannelConfig(featureId.GetChannelFromIndex()).ProbeRange.InputRange;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, ChannelConfig newValue)
    {
        return true;
    }
}

/// <summary>
/// Reads and writes the bandwidth limit of the channel selected by featureId. It reads through
/// IChannelConfig and writes by casting the same channel object to IChannelSettingsWriter.
/// </summary>
internal class BandwidthLimitFeature : IFeatureValue<BandwidthLimit>
{
    public IRangeArithmetic<BandwidthLimit> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get 
        { 
            return ChangeCategories.Voltage ; 
        }
    }

    public BandwidthLimit GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        // There is no fallback here for a channel without config, unlike ChannelEnabledFeature and
        // CouplingFeature, so the property read needs a non-null config.
        IChannelConfig channelConfig = deviceModel.ChannelConfig(featureId.GetChannelFromIndex());

        return channelConfig.BandwidthLimit;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, BandwidthLimit newValue)
    {
        // The cast gives null when the channel config lacks a writer interface, and the call then
        // throws.
        IChannelSettingsWriter channelConfig = (deviceModel.ChannelConfig(featureId.GetChannelFromIndex()) as IChannelSettingsWriter);
        // The writer's bool is passed straight back, so a false from SetBandwidthLimit reaches the
        // caller unchanged.
        return channelConfig.SetBandwidthLimit(newValue);
    }
}

/// <summary>
/// Reads the channel's Enabled flag and writes it through a virtual step, so a subclass can run its
/// own work before the enable write while callers keep using SetCurrentValue.
/// </summary>
internal class ChannelEnabledFeature : IFeatureValue<bool>
{
    public IRangeArithmetic<bool> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.Voltage;
        }
    }

    public bool GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        IChannelConfig channelConfig = deviceModel.ChannelConfig(featureId.GetChannelFromIndex());

        // A channel with no config reads as disabled.
        return channelConfig != null && channelConfig.Enabled;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, bool newValue)
    {
        // Because DoSetCurrentValue is virtual, an instance of DigitalChannelEnabledFeature runs
        // its override here, not the base write.
        return DoSetCurrentValue(deviceModel, featureId, newValue) ;
    }

    /// <summary>
    /// The base write casts the channel config to IChannelSettingsWriter and returns
    /// SetChannelEnabled's result. The digital override calls it only after its direction write has
    /// succeeded.
    /// </summary>
    protected virtual bool DoSetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, bool newValue)
    {
        IChannelSettingsWriter channelConfig = (deviceModel.ChannelConfig(featureId.GetChannelFromIndex()) as IChannelSettingsWriter);
        return channelConfig.SetChannelEnabled(newValue);
    }
}

/// <summary>
/// Enabling a digital channel sets its I/O direction first: output when enabled, input when
/// disabled. offset converts the channel index into an index into DigitalIoConfigs, e.g. channel 10
/// with offset 8 uses entry 2.
/// </summary>
internal class DigitalChannelEnabledFeature : ChannelEnabledFeature
{
    /// <summary>
    /// This value is subtracted from the channel index to reach DigitalIoConfigs. A channel index
    /// smaller than it would give an index below zero.
    /// </summary>
    private readonly int offset;

    /// <summary>
    /// The offset is fixed for the life of the instance. One instance therefore maps only one block
    /// of channels onto the digital I/O list.
    /// </summary>
    public DigitalChannelEnabledFeature(int offset)
    {
        this.offset = offset;
    }

    protected override bool DoSetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, bool newValue)
    {
        // With offset 8, channel 8 maps to entry 0. The setter is obtained with `as`, so an entry
        // that does not implement IDigitalIoSetter yields null here.
        IDigitalIoSetter writableDigitalIoConfig = deviceModel.DigitalIoConfigs[featureId.GetChannelFromIndex() - offset] as IDigitalIoSetter;
        // If the direction write fails, the channel's enabled state is left untouched and false is
        // returned.
        if (writableDigitalIoConfig.SetDirection(newValue ? DigitalIoDirection.Output : DigitalIoDirection.Input))
        {
            deviceModel.ChannelConfig(featureId.GetChannelFromIndex());
            // Trace for newValue true: SetDirection(Output) returns true, then the base writes
            // SetChannelEnabled(true), and that call's result becomes the return value. For false,
            // the pin is made an input before the channel is disabled.
            return base.DoSetCurrentValue(deviceModel, featureId, newValue);
        }
        return false;
    }
}

/// <summary>
/// Always returns the range given at construction. Set is ignored and always reports success.
/// </summary>
internal class ConstantFeature : IFeatureValue<ChannelConfig>
{
    /// <summary>
    /// This holds the value handed to the constructor. Because it is readonly, every
    /// GetCurrentValue returns that same stored value for the life of the instance.
    /// </summary>
    private readonly ChannelConfig rangeNote;

    public ConstantFeature(ChannelConfig inputRange)
    {
        rangeNote = inputRange;
    }

    public IRangeArithmetic<ChannelConfig> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.Voltage;
        }
    }

    public ChannelConfig GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        // Neither deviceModel nor featureId is consulted, so the result does not depend on the
        // device or the channel.
        return rangeNote;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, ChannelConfig newValue)
    {
        return true;
    }
}


/// <summary>
/// Reads and writes a digital I/O entry's direction. It indexes DigitalIoConfigs directly by the
/// channel index with no offset, unlike DigitalChannelEnabledFeature.
/// </summary>
internal class DigitalDirectionFeature : IFeatureValue<DigitalIoDirection>
{
    public IRangeArithmetic<DigitalIoDirection> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            // DigitalIo groups this with the output value and PWM duty features, which index the
            // same list the same way.
            return ChangeCategories.DigitalIo;
        }
    }

    public DigitalIoDirection GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        // The index is the raw channel index from featureId, so this feature expects featureIds
        // whose channel index is already a position in DigitalIoConfigs.
        return deviceModel.DigitalIoConfigs[featureId.GetChannelFromIndex()].Direction;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, DigitalIoDirection newValue)
    {
        // The setter's bool is returned as is, so a refused direction reaches the caller as false.
        return (deviceModel.DigitalIoConfigs[featureId.GetChannelFromIndex()] as IDigitalIoSetter).SetDirection(newValue);
    }
}

/// <summary>
/// Exposes the device's single LED colour as a uint. featureId is ignored because LedConfig belongs
/// to the whole device, not to a channel.
/// </summary>
internal class LedColourFeature : IFeatureValue<uint>
{
    public IRangeArithmetic<uint> RuleDataTypeAdapter
    {
        // A new UIntDataTypeAdapter is created on every read of this property, and nothing is
        // cached between calls.
        get { return new UIntDataTypeAdapter(); }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.Led;
        }
    }

    public uint GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        // The ARGB colour is reinterpreted as uint, and Set casts it back to int with the same
        // bits.
        return (uint)deviceModel.LedConfig.Colour.ToArgb();
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, uint newValue)
    {
        // SetColour takes an int, and the cast keeps the bit pattern. For example, 4294967295 read
        // from Get becomes -1 here, which matches the int the colour gave before the Get cast.
        return (deviceModel.LedConfig as ILedSetter).SetColour((int)newValue);
    }
}

/// <summary>
/// Reads and writes whether the single device LED is on. featureId is ignored, as in
/// LedColourFeature.
/// </summary>
internal class LedEnabledFeature : IFeatureValue<bool>
{
    public IRangeArithmetic<bool> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.Led;
        }
    }

    public bool GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.LedConfig.Enabled;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, bool newValue)
    {
        // LedConfig is cast with `as`. A config without ILedSetter yields null and cannot be
        // written through this feature.
        return (deviceModel.LedConfig as ILedSetter).SetEnabled(newValue);
    }
}

/// <summary>
/// Reads and writes the output value of the digital I/O entry at the channel index. It uses the
/// same unshifted indexing as DigitalDirectionFeature.
/// </summary>
internal class DigitalOutputValueFeature : IFeatureValue<int>
{
    public IRangeArithmetic<int> RuleDataTypeAdapter
    {
        // An int adapter is returned because the output value is numeric, so range rules can apply
        // arithmetic to it.
        get { return new IntDataTypeAdapter(); }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.DigitalIo;
        }
    }

    public int GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return  deviceModel.DigitalIoConfigs[featureId.GetChannelFromIndex()].OutputValue;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, int newValue)
    {
        // The value is passed to SetOutputValue unchanged. Any range check is left to
        // IDigitalIoSetter, and its bool result is returned.
        return (deviceModel.DigitalIoConfigs[featureId.GetChannelFromIndex()] as IDigitalIoSetter).SetOutputValue(newValue);
    }
}

/// <summary>
/// Reads and writes the PWM duty cycle of the digital I/O entry at the channel index, with the same
/// indexing as the other digital I/O features.
/// </summary>
internal class DigitalPwmDutyFeature : IFeatureValue<int>
{
    public IRangeArithmetic<int> RuleDataTypeAdapter
    {
        get { return new IntDataTypeAdapter(); }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.DigitalIo;
        }
    }

    public int GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.DigitalIoConfigs[featureId.GetChannelFromIndex()].PwmDutyCycle;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, int newValue)
    {
        // The duty value passes through unchanged, so which values are allowed is decided by
        // SetDutyCycle, not by this class.
        return (deviceModel.DigitalIoConfigs[featureId.GetChannelFromIndex()] as IDigitalIoSetter).SetDutyCycle(newValue);
    }
}

/// <summary>
/// A sampling-wide flag: featureId is not used, so every channel's featureId reads and writes the
/// same setting.
/// </summary>
internal class ProgressiveBlockModeFeature : IFeatureValue<bool>
{
    public IRangeArithmetic<bool> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.Voltage;
        }
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, bool newValue)
    {
        // This uses a direct cast rather than `as`, so a SamplingConfig that does not implement
        // ISamplingConfigSetter throws InvalidCastException here instead of producing null.
        return ((ISamplingConfigSetter)deviceModel.SamplingConfig).SetUseProgressiveBlockMode(newValue);
    }

    public bool GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.SamplingConfig.UseProgressiveBlockMode;
    }
}


/// <summary>
/// The interaction config's probe light switch, and the only feature here in the ProbeLight
/// category. featureId is ignored.
/// </summary>
internal class ProbeLightFeature : IFeatureValue<bool>
{
    public IRangeArithmetic<bool> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.ProbeLight;
        }
    }

    public bool GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.InteractionConfig.ProbeLightEnabled;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, bool newValue)
    {
        // The `as` cast means an InteractionConfig without IProbeLightSetter gives null before the
        // call.
        return (deviceModel.InteractionConfig as IProbeLightSetter).SetProbeLightEnabled(newValue);
    }
}

/// <summary>
/// Reads and writes the coupling mode of the channel selected by featureId, through the same
/// channel object as BandwidthLimitFeature.
/// </summary>
internal class CouplingFeature : IFeatureValue<Coupling>
{
    public IRangeArithmetic<Coupling> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.Voltage;
        }
    }

    public Coupling GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        IChannelConfig channelConfig = deviceModel.ChannelConfig(featureId.GetChannelFromIndex());

        // A channel with no config reports Dc1MOhm coupling instead of failing.
        if (channelConfig == null)
        {
            return Coupling.Dc1MOhm;
        }

        return channelConfig.CouplingMode;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, Coupling newValue)
    {
        IChannelSettingsWriter channelConfig = (deviceModel.ChannelConfig(featureId.GetChannelFromIndex()) as IChannelSettingsWriter);
        // The Dc1MOhm fallback in the getter applies only to reads. This write goes to the
        // channel's config through IChannelSettingsWriter and returns SetCouplingMode's result.
        return channelConfig.SetCouplingMode(newValue);
    }
}

/// <summary>
/// A sampling-wide value that ignores featureId. It reads the Current property and writes through a
/// direct cast to ISamplingConfigSetter, the same pattern as EtsInterleaveFeature and
/// NumSamplesFeature.
/// </summary>
internal class EtsCyclesFeature : IFeatureValue<int>
{
    public IRangeArithmetic<int> RuleDataTypeAdapter
    {
        get { return new IntDataTypeAdapter(); }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.Voltage;
        }
    }

    public int GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.SamplingConfig.CurrentEtsCycles;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, int newValue)
    {
        // Returns SetEtsCycles's result, so a cycle count refused by the sampling config comes
        // back as false.
        return ((ISamplingConfigSetter)deviceModel.SamplingConfig).SetEtsCycles(newValue);
    }
}


/// <summary>
/// Same shape as EtsCyclesFeature, but it targets the interleave setting of the sampling config.
/// </summary>
internal class EtsInterleaveFeature : IFeatureValue<int>
{
    public IRangeArithmetic<int> RuleDataTypeAdapter
    {
        get { return new IntDataTypeAdapter(); }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.Voltage;
        }
    }

    public int GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.SamplingConfig.CurrentEtsInterleave;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, int newValue)
    {
        return ((ISamplingConfigSetter)deviceModel.SamplingConfig).SetEtsInterleave(newValue);
    }
}


/// <summary>
/// Same shape as the ETS features, but it targets the sample count, which is also sampling-wide.
/// </summary>
internal class NumSamplesFeature : IFeatureValue<int>
{
    public IRangeArithmetic<int> RuleDataTypeAdapter
    {
        get { return new IntDataTypeAdapter(); }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.Voltage;
        }
    }

    public int GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.SamplingConfig.CurrentNumSamples;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, int newValue)
    {
        // The requested count is passed through unchanged. Any limits are applied by
        // SetNumSamples, and its result is returned.
        return ((ISamplingConfigSetter)deviceModel.SamplingConfig).SetNumSamples(newValue);
    }
}


/// <summary>
/// The pre-trigger setting is a float on the trigger config and ignores featureId. Like
/// HysteresisFeature, it pairs its float with SingleUIntAdapter.
/// </summary>
internal class PreTriggerFeature : IFeatureValue<float>
{
    public IRangeArithmetic<float> RuleDataTypeAdapter
    {
        get { return new SingleUIntAdapter(); }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.Voltage;
        }
    }

    public float GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.TriggerConfig.CurrentPreTrigger;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, float newValue)
    {
        // TriggerConfig is cast with `as`, which is the pattern every trigger-wide feature here
        // uses for its write.
        return (deviceModel.TriggerConfig as ITriggerSetter).SetPreTrigger(newValue);
    }
}


/// <summary>
/// A trigger-wide flag on TriggerConfig that turns pulse triggering on or off. featureId is not
/// used.
/// </summary>
internal class PulseEnabledFeature : IFeatureValue<bool>
{
    public IRangeArithmetic<bool> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.Voltage;
        }
    }

    public bool GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.TriggerConfig.PulseEnabled;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, bool newValue)
    {
        return (deviceModel.TriggerConfig as ITriggerSetter).SetPulseEnabled(newValue);
    }
}


/// <summary>
/// The pulse threshold direction is one trigger-wide value. ThresholdDirectionFeature, by contrast,
/// reads a per-channel value through GetTriggerProperties.
/// </summary>
internal class PulseThresholdDirectionFeature : IFeatureValue<TriggerThresholdDirection>
{
    public IRangeArithmetic<TriggerThresholdDirection> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.Voltage;
        }
    }

    public TriggerThresholdDirection GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.TriggerConfig.PulseThresholdDirection;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, TriggerThresholdDirection newValue)
    {
        return (deviceModel.TriggerConfig as ITriggerSetter).SetPulseThresholdDirection(newValue);
    }
}

/// <summary>
/// Reads PulseType and writes it through SetPulseType on the trigger config. featureId is ignored.
/// </summary>
internal class PulseWidthQualifierFeature : IFeatureValue<PulseWidthQualifierType>
{
    public IRangeArithmetic<PulseWidthQualifierType> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.Voltage;
        }
    }

    public PulseWidthQualifierType GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.TriggerConfig.PulseType;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, PulseWidthQualifierType newValue)
    {
        return (deviceModel.TriggerConfig as ITriggerSetter).SetPulseType(newValue);
    }
}

/// <summary>
/// Reads and writes the DualSlope flag of the SiggenConfig entry selected by featureId's channel
/// index. The other SignalGen features select their entry the same way.
/// </summary>
internal class DualSlopeFeature : IFeatureValue<bool>
{
    public IRangeArithmetic<bool> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.SignalGen;
        }
    }

    public bool GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.SiggenConfig(featureId.GetChannelFromIndex()).DualSlope;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, bool newValue)
    {
        // SiggenConfig is called again for the write and cast with `as`, so the entry must
        // implement ISiggenSetter.
        return (deviceModel.SiggenConfig(featureId.GetChannelFromIndex()) as ISiggenSetter).SetDualSlopeEnabled(newValue);
    }
}

/// <summary>
/// Reads the entry's On flag and writes it through SetEnabled. The read and write names differ, but
/// both address the same SiggenConfig entry.
/// </summary>
internal class SiggenEnabledFeature : IFeatureValue<bool>
{
    public IRangeArithmetic<bool> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.SignalGen;
        }
    }

    public bool GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.SiggenConfig(featureId.GetChannelFromIndex()).On;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, bool newValue)
    {
        return (deviceModel.SiggenConfig(featureId.GetChannelFromIndex()) as ISiggenSetter).SetEnabled(newValue);
    }
}

/// <summary>
/// Reads RepeatSignal and writes it through SetRepeatEnabled on the same SiggenConfig entry.
/// </summary>
internal class SiggenRepeatFeature : IFeatureValue<bool>
{
    public IRangeArithmetic<bool> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.SignalGen;
        }
    }

    public bool GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.SiggenConfig(featureId.GetChannelFromIndex()).RepeatSignal;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, bool newValue)
    {
        return (deviceModel.SiggenConfig(featureId.GetChannelFromIndex()) as ISiggenSetter).SetRepeatEnabled(newValue);
    }
}

/// <summary>
/// Reads SweepOn and writes it through SetSweepEnabled on the SiggenConfig entry for the channel.
/// </summary>
internal class SiggenSweepOnFeature : IFeatureValue<bool>
{
    public IRangeArithmetic<bool> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.SignalGen;
        }
    }

    public bool GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.SiggenConfig(featureId.GetChannelFromIndex()).SweepOn;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, bool newValue)
    {
        return (deviceModel.SiggenConfig(featureId.GetChannelFromIndex()) as ISiggenSetter).SetSweepEnabled(newValue);
    }
}

/// <summary>
/// The value type is the SiggenSweepType nested in IFeatureValue. Null is returned for the adapter,
/// as for the other enum features.
/// </summary>
internal class SiggenSweepTypeFeature : IFeatureValue<IFeatureValue.SiggenSweepType>
{
    public IRangeArithmetic<IFeatureValue.SiggenSweepType> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.SignalGen;
        }
    }

    public IFeatureValue.SiggenSweepType GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.SiggenConfig(featureId.GetChannelFromIndex()).SweepType;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, IFeatureValue.SiggenSweepType newValue)
    {
        return (deviceModel.SiggenConfig(featureId.GetChannelFromIndex()) as ISiggenSetter).SetSweepType(newValue);
    }
}

/// <summary>
/// Reads and writes the wave type of the SiggenConfig entry for the channel, returning the setter's
/// bool.
/// </summary>
internal class WaveTypeFeature : IFeatureValue<WaveType>
{
    public IRangeArithmetic<WaveType> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.SignalGen;
        }
    }

    public WaveType GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.SiggenConfig(featureId.GetChannelFromIndex()).WaveType;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, WaveType newValue)
    {
        return (deviceModel.SiggenConfig(featureId.GetChannelFromIndex()) as ISiggenSetter).SetWaveType(newValue);
    }
}

/// <summary>
/// The trigger mode is trigger-wide. It is read from CurrentMode and written through SetMode.
/// </summary>
internal class TriggerModeFeature : IFeatureValue<TriggerMode>
{
    public IRangeArithmetic<TriggerMode> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.Voltage;
        }
    }

    public TriggerMode GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.TriggerConfig.CurrentMode;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, TriggerMode newValue)
    {
        return (deviceModel.TriggerConfig as ITriggerSetter).SetMode(newValue);
    }
}

/// <summary>
/// Both this class and TriggerSourceFeature use TriggerSource values, but this one targets
/// PulseSource, not CurrentSource.
/// </summary>
internal class PulseSourceFeature : IFeatureValue<TriggerSource>
{
    public IRangeArithmetic<TriggerSource> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.Voltage;
        }
    }

    public TriggerSource GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.TriggerConfig.PulseSource;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, TriggerSource newValue)
    {
        // The setter is held in a local before the call. The `as` cast still gives null for a
        // TriggerConfig without ITriggerSetter.
        ITriggerSetter triggerConfig = deviceModel.TriggerConfig as ITriggerSetter;
        return triggerConfig.SetPulseSource(newValue);            
    }
}

/// <summary>
/// Reads CurrentSource and writes it through SetSource. It touches the main trigger source, not the
/// pulse source.
/// </summary>
internal class TriggerSourceFeature : IFeatureValue<TriggerSource>
{
    public IRangeArithmetic<TriggerSource> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.Voltage;
        }
    }

    /// <summary>
    /// The id parameter is not used, so the trigger source is the same whatever channel featureId
    /// names.
    /// </summary>
    public TriggerSource GetCurrentValue(IDeviceModel deviceModel, FeatureId id)
    {
        return deviceModel.TriggerConfig.CurrentSource;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId id, TriggerSource newValue)
    {
        ITriggerSetter triggerConfig = deviceModel.TriggerConfig as ITriggerSetter;
        return triggerConfig.SetSource(newValue);
    }
}

/// <summary>
/// A per-channel value: GetTriggerProperties takes the channel index from featureId and returns the
/// properties both read and written here.
/// </summary>
internal class ThresholdDirectionFeature : IFeatureValue<TriggerThresholdDirection>
{
    public IRangeArithmetic<TriggerThresholdDirection> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.Voltage;
        }
    }

    public TriggerThresholdDirection GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        // The same GetTriggerProperties call serves both directions. Its result is assigned to
        // IThresholdSetter in Set without a cast, so that type already implements the interface.
        return deviceModel.TriggerConfig.GetTriggerProperties(featureId.GetChannelFromIndex()).ThresholdDirection;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, TriggerThresholdDirection newValue)
    {
        // Threshold properties come per channel from the trigger config and are written through
        // the IThresholdSetter they return.
        IThresholdSetter triggerProperties = deviceModel.TriggerConfig.GetTriggerProperties(featureId.GetChannelFromIndex());

        return triggerProperties.SetThresholdDirection(newValue);
    }
}

/// <summary>
/// Reads and writes the hysteresis of the trigger properties for the channel selected by featureId.
/// </summary>
internal class HysteresisFeature : IFeatureValue<float>
{
    public IRangeArithmetic<float> RuleDataTypeAdapter
    {
        // Floating-point trigger values use SingleUIntAdapter for range arithmetic.
        get { return new SingleUIntAdapter(); }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.Voltage;
        }
    }

    public float GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        // Each read asks TriggerConfig for the channel's properties again, so no per-channel
        // object is cached in this class.
        return deviceModel.TriggerConfig.GetTriggerProperties(featureId.GetChannelFromIndex()).Hysteresis;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, float newValue)
    {
        IThresholdSetter triggerProperties = deviceModel.TriggerConfig.GetTriggerProperties(featureId.GetChannelFromIndex());

        return triggerProperties.SetHysteresis(newValue);
    }
}

/// <summary>
/// Reads and writes the threshold mode from the same per-channel trigger properties as
/// ThresholdDirectionFeature and HysteresisFeature.
/// </summary>
internal class ThresholdModeFeature : IFeatureValue<TriggerThresholdMode>
{
    public IRangeArithmetic<TriggerThresholdMode> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.Voltage;
        }
    }

    public TriggerThresholdMode GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.TriggerConfig.GetTriggerProperties(featureId.GetChannelFromIndex()).ThresholdMode;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, TriggerThresholdMode newValue)
    {
        IThresholdSetter triggerProperties = deviceModel.TriggerConfig.GetTriggerProperties(featureId.GetChannelFromIndex());

        // The setter's bool is returned unchanged, like the other per-channel threshold writes.
        return triggerProperties.SetThresholdMode(newValue);
    }
}

/// <summary>
/// A trigger-wide flag read from CurrentTimeDelayEnabled. featureId is not used.
/// </summary>
internal class TimeDelayEnabledFeature : IFeatureValue<bool>
{
    public IRangeArithmetic<bool> RuleDataTypeAdapter
    {
        get { return null; }
    }

    public ChangeCategories Category
    {
        get
        {
            return ChangeCategories.Voltage;
        }
    }

    public bool GetCurrentValue(IDeviceModel deviceModel, FeatureId featureId)
    {
        return deviceModel.TriggerConfig.CurrentTimeDelayEnabled;
    }

    public bool SetCurrentValue(IDeviceModel deviceModel, FeatureId featureId, bool newValue)
    {
        // SetTimeDelayEnabled's result is returned, so a refused change reaches the caller as
        // false.
        return (deviceModel.TriggerConfig as ITriggerSetter).SetTimeDelayEnabled(newValue);
    }
}
