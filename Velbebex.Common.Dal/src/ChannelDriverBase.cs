/*
 * Connects a device handle to the driver's feature model. At construction it derives ADC code
 * limits, channel counts and PWM/digital I/O bounds from the device definition, then registers
 * features whose callbacks answer queries: enabled channels, input ranges, digital I/O directions
 * and live channel values. The DrDaq series takes its own path throughout (signed code range,
 * cached per-channel input ranges, different digital I/O options), chosen by IsDrDaq from
 * handle.Model. Configuration runs under the DeviceHandle3 lock, and on DrDaq it is followed by a
 * check for input ranges that changed. Progressive block capture is handed to a nested
 * ProgressiveStreamer.
 */
using System;
using System.Collections.Generic;

using Velbebex.Common.DalDefinitions;
using Velbebex.Common.Dal;
using Velbebex.Common.Dal.Settings;

abstract partial class ChannelDriverBase : DriverBase {

    /// <summary>
    /// Keyed by device channel number, each entry maps the DrDaq input ranges read for that channel
    /// to the short code paired with each one. GetInputRanges fills it on demand.
    /// </summary>
    Dictionary<int, Dictionary<ChannelConfig, short>> channelRanges;
    /// <summary>
    /// Set once by InitialiseLimits during construction and only read after that.
    /// </summary>
    ChannelLimits limits;
    int numBlockSamples;
    ProgressiveStreamer streamer;

    bool GetEnabledFlag( IDeviceModel deviceModel, IValueFeature<bool> feature ) {
        // On non-DrDaq devices every feature reports enabled; on DrDaq only the feature whose
        // first id value is 2 does.
        return !IsDrDaq || feature.Id.ValueAt ( 0 ) == 2;
    }

    static int GetNumSamples( IDeviceModel deviceModel, IValueFeature<int> feature ) {
        // Returns the currently configured sample count, whichever feature is asked.
        int numSamples = deviceModel.SamplingConfig.CurrentNumSamples;
        return numSamples;
    }

    List<int> GetEnabledChannels( IDeviceModel deviceModel, IFeatureHandle<int> feature ) {
        List<int> channels = new List<int> ();
        // Scans model indices 0 to ChannelCount - 1, so the list comes out in ascending order. An
        // index with no channel config is skipped rather than failing.
        for ( int ii = 0; ii < limits.ChannelCount; ++ii ) {
            IChannelConfig channelConfig = deviceModel.ChannelConfig ( ii );
            if ( channelConfig != null && channelConfig.Enabled ) {
                channels.Add ( ii );
            }
        }
        return channels;
    }

    static List<TriggerMode> GetTriggerModes( IDeviceModel deviceModel, IFeatureHandle<TriggerMode> feature ) {
        return new List<TriggerMode> { TriggerMode.None, TriggerMode.Auto, TriggerMode.Repeat, TriggerMode.Single };
    }

    List<DigitalIoDirection> GetDigitalIoDirections( IDeviceModel deviceModel, IFeatureHandle<DigitalIoDirection> feature ) {
        int channel = feature.Id.ValueAt ( 0 );
        List<DigitalIoDirection> directions = new List<DigitalIoDirection> ();
        // Example, non-DrDaq with PwmLimit 6: channels 0–3 offer only Out, channels 4 and 5 offer
        // Off and Pwm, and channel 6 upward gets an empty list. On DrDaq every channel offers Out,
        // and channels up to 1 also offer Pwm.
        if ( IsDrDaq ) {
            directions.Add ( DigitalIoDirection.Out );
            if ( channel <= 1 ) {
                directions.Add ( DigitalIoDirection.Pwm );
            }
        } else if ( channel < 4 ) {
            directions.Add ( DigitalIoDirection.Out );
        } else if ( channel < limits.PwmLimit ) {
            directions.Add ( DigitalIoDirection.Off );
            directions.Add ( DigitalIoDirection.Pwm );
        }
        return directions;
    }

    List<ChannelConfig> GetInputRanges( IDeviceModel deviceModel, IFeatureHandle<ChannelConfig> feature ) {
        if ( IsDrDaq ) {
            short channel = TranslateToDeviceChannel ( feature.Id.ValueAt ( 0 ) );
            // Device channels up to 3 are read again on every call, so their ranges stay current.
            // Any other channel is read once and then served from channelRanges.
            if ( channel <= 3 || !channelRanges.ContainsKey ( channel ) ) {
                channelRanges[channel] = ReadChannelRanges ( channel );
            }
            return new List<ChannelConfig> ( channelRanges[channel].Keys );
        }
        // Non-DrDaq devices return the fixed range list from the registry definition for the
        // variant.
        return new List<ChannelConfig> ( DeviceRegistry.FindDefinition ( handle.Model.Variant ).InputRanges );
    }

    float GetChannelValue( IDeviceModel deviceModel, IValueFeature<float> feature ) {
        // The device read uses the translated channel number, while the config lookup uses the
        // untranslated model index.
        short channel = TranslateToDeviceChannel ( feature.Id.ValueAt ( 0 ) );
        IChannelConfig channelConfig = deviceModel.ChannelConfig ( feature.Id.ValueAt ( 0 ) );
        return ReadChannelValue ( channelConfig, channel );
    }

    protected ChannelDriverBase( DeviceHandle3 handle ) {
        channelRanges = new Dictionary<int, Dictionary<ChannelConfig, short>> ();
        this.handle = handle;
        // handle must be stored before InitialiseLimits, because that method and IsDrDaq both read
        // handle.Model.
        base.SetHandle ( handle );
        featureRegistry = new FeatureRegistry ( this );
        InitialiseLimits ();
        base.SetIdentity ( handle.Model );
        RegisterFeatures ();
        RegisterDigitalIoFeatures ();
        streamer = new ProgressiveStreamer ( this );
    }

    bool IsDrDaq {
        get {
            return handle.Model.Series == DeviceSeries.DrDaq;
        }
    }

    void InitialiseLimits() {
        // DrDaq codes are signed around zero (−2047..2047); other devices use 0..4095. Both use
        // 65535 as the over-range code.
        if ( IsDrDaq ) {
            limits.MinCode = -2047;
            limits.MaxCode = 2047;
        } else {
            limits.MinCode = 0;
            limits.MaxCode = 4095;
        }
        limits.OverrangeCode = 65535;
        CapabilitySet capabilities = DeviceRegistry.FindDefinition ( handle.Model.Variant ).Capabilities;
        // Channel count and PWM limits are counts of capability entries in the variant's
        // definition.
        limits.ChannelCount = capabilities.CountWithFlagOne ();
        limits.PwmLimit = capabilities.CountWithCapability ( Capability.DigitalIo );
        if ( IsDrDaq ) {
            limits.AuxLimit = capabilities.CountWithCapability ( Capability.Pwm );
        }
        // On non-DrDaq, PwmLimit becomes the DigitalIo count plus the Pwm count (for example 4 + 2
        // = 6), which is the upper bound GetDigitalIoDirections uses. On DrDaq the Pwm count goes
        // to AuxLimit instead.
        if ( !IsDrDaq && capabilities.CountWithCapability ( Capability.Pwm ) > 0 ) {
            limits.PwmLimit = limits.PwmLimit + capabilities.CountWithCapability ( Capability.Pwm );
        }
        // Only the Log1012 variant is 12-bit. The bit count sets the step size used in
        // PercentToLevel.
        limits.ResolutionBits = handle.Model.Variant == DeviceVariant.VelbebexLog1012 ? 12 : 16;
        limits.TicksPerSecond = 1000000;
    }

    static DriverThresholdDirection ToDriverThresholdDirection( TriggerThresholdDirection direction ) {
        if ( direction == TriggerThresholdDirection.Rising ) {
            return DriverThresholdDirection.Rising;
        }
        if ( direction == TriggerThresholdDirection.Falling ) {
            return DriverThresholdDirection.Falling;
        }
        // Any direction other than Rising or Falling throws NotSupportedException.
        throw new NotSupportedException ();
    }

    protected override void DirectConfigure( IDeviceModel deviceModel ) {
        // The three configuration steps run in this order while holding the shared DeviceHandle3
        // lock. The range check runs after the lock is released.
        lock ( DeviceHandle3.GetLock () ) {
            ConfigureChannels ( deviceModel );
            ConfigureDevice ( deviceModel );
            ConfigureDigitalIo ( deviceModel );
        }
        CheckChannelRangesChanged ( deviceModel );
    }

    void CheckChannelRangesChanged( IDeviceModel deviceModel ) {
        if ( !IsDrDaq ) {
            return;
        }
        // For DrDaq device channels 1–3, compares freshly read ranges with the cached ones by
        // count and by each range's code. It notifies the matching model channel on the first
        // difference and returns, so at most one channel is notified per call. The cache is not
        // updated here. Entries 1–3 must already exist, or the dictionary lookup throws
        // KeyNotFoundException.
        for ( short channel = 1; channel <= 3; channel++ ) {
            bool changed = false;
            Dictionary<ChannelConfig, short> ranges = ReadChannelRanges ( channel );
            changed = ranges.Count != channelRanges[channel].Count;
            foreach ( ChannelConfig range in ranges.Keys ) {
                if ( !channelRanges[channel].ContainsKey ( range ) || channelRanges[channel][range] != ranges[range] ) {
                    changed = true;
                    break;
                }
            }
            if ( changed ) {
                deviceModel.ChannelConfig ( TranslateToGarraRioChannel ( channel ) ).ChannelRangesChanged ();
                return;
            }
        }
    }

    ushort PercentToLevel( float percent ) {
        if ( IsDrDaq ) {
            // On DrDaq the percentage is simply truncated to an integer level.
            return (ushort)percent;
        }
        // Example, 12-bit, 0..4095: stepSize is 65536 / 4096 = 16. 50% gives (short)(4095 * 0.5) =
        // 2047; adding 8 gives 2055; cutting the remainder 7 gives 2048; the clamp to [0, 4079]
        // leaves 2048.
        int span = limits.MaxCode - limits.MinCode;
        int steps = 1 << limits.ResolutionBits;
        short stepSize = (short)( 65536 / steps );
        int level = (short)( span * 0.01f * percent );
        // Adding half a step before removing the remainder rounds to the nearest step instead of
        // down.
        level += Math.Sign ( level ) * ( stepSize / 2 );
        level -= level % stepSize;
        level = Math.Max ( level, 0 );
        level = Math.Min ( level, limits.MaxCode - stepSize );
        return (ushort)level;
    }

    protected override DataBuffer DoCreateDownloadedData( IDeviceModel deviceModel, uint requestLength, DataRequestType type ) {
        // requestLength and type are ignored; the buffer is always NumBlockSamples long.
        return new DataBuffer ( deviceModel, 0, (uint)NumBlockSamples );
    }

    static DriverWaveType ToDriverWaveType( WaveType waveType ) {
        switch ( waveType ) {
        case WaveType.Sine:
            return DriverWaveType.Sine;
        case WaveType.Square:
            return DriverWaveType.Square;
        case WaveType.Triangle:
            return DriverWaveType.Triangle;
        case WaveType.RampUp:
            return DriverWaveType.RampUp;
        case WaveType.RampDown:
            return DriverWaveType.RampDown;
        case WaveType.DcVoltage:
            return DriverWaveType.DcVoltage;
        default:
            throw new ArgumentOutOfRangeException ( "waveType" );
        }
    }

    short TranslateChannelMask( short deviceMask ) {
        short scopeMask = 0;
        // Each set bit b moves to bit TranslateToGarraRioChannel(b + 1). With the default
        // translations that is b itself, so only overrides change the mask.
        for ( int bit = 0; bit < 16; bit++ ) {
            short flag = (short)( 1 << bit );
            if ( ( deviceMask & flag ) > 0 ) {
                scopeMask |= (short)( 1 << TranslateToGarraRioChannel ( bit + 1 ) );
            }
        }
        return scopeMask;
    }

    public bool HasEnabledChannels( IDeviceModel deviceModel ) {
        return CountActiveChannels ( deviceModel ) > 0;
    }

    int CountActiveChannels( IDeviceModel deviceModel ) {
        return GetActiveDeviceChannels ( deviceModel ).Length;
    }

    short[] GetActiveDeviceChannels( IDeviceModel deviceModel ) {
        // -1 stands for no trigger source and matches no channel index.
        short triggerSource = -1;
        if ( deviceModel.TriggerConfig.CurrentMode != TriggerMode.None ) {
            triggerSource = (short)deviceModel.TriggerConfig.CurrentSource.Index;
        }
        List<short> channels = new List<short> ();
        for ( short channel = 0; channel < limits.ChannelCount; channel++ ) {
            IChannelConfig channelConfig = deviceModel.ChannelConfig ( channel );
            if ( channelConfig != null ) {
                // A disabled channel is still included when it is the trigger source. The result
                // holds device channel numbers, sorted ascending.
                if ( channelConfig.Enabled || channel == triggerSource ) {
                    channels.Add ( TranslateToDeviceChannel ( channel ) );
                }
            }
        }
        channels.Sort ();
        return channels.ToArray ();
    }

    public override DeviceHandle2 Handle {
        get {
            return handle;
        }
        set {
            // Assigning any handle that is not a DeviceHandle3 throws InvalidCastException.
            handle = (DeviceHandle3)value;
        }
    }

    protected override int NumBlockSamples {
        get {
            return numBlockSamples;
        }
    }

    int MaxBlockSamples {
        get {
            if ( !IsDrDaq ) {
                // The block sample ceiling is 8000 on non-DrDaq devices and 16000 on DrDaq.
                return 8000;
            }
            return 16000;
        }
    }

    /// <summary>
    /// By default model index n is device channel n + 1, and TranslateToGarraRioChannel is the
    /// inverse. TranslateChannelMask and CheckChannelRangesChanged rely on the pair staying inverse
    /// when overridden.
    /// </summary>
    protected virtual short TranslateToDeviceChannel( int ch ) {
        return (short)( ch + 1 );
    }

    protected virtual short TranslateToGarraRioChannel( int ch ) {
        return (short)( ch - 1 );
    }

    public override void StartProgressiveBlock( ProgressiveBlockRequest setup ) {
        // This and the next three streaming members forward straight to the streamer created in
        // the constructor.
        streamer.Start ( setup );
    }

    public override void CollectLatest( CaptureBuffer data ) {
        streamer.Collect ( data );
    }

    public override bool DirectCollectProgressiveData( ProgressiveCapture progressiveBlockBuffer, int numberOfSamples ) {
        return streamer.CollectProgressive ( progressiveBlockBuffer, numberOfSamples );
    }

    public override int NumStreamingValues() {
        return streamer.NumValues ();
    }

    struct SamplingInterval {
        public readonly uint IntervalMicroseconds;

        public SamplingInterval( uint intervalUs ) {
            this.IntervalMicroseconds = intervalUs;
        }
    }

    partial class ProgressiveStreamer {
        readonly ChannelDriverBase parent;
        uint sampleIntervalUs;
        int channelCount;
        short[] latestValues;
        Queue<short>[] channelQueues;
        bool isRunning;
        uint samplesRequested;
        int samplesCollected;

        public ProgressiveStreamer( ChannelDriverBase parent ) {
            this.parent = parent;
        }

        public int NumValues() {
            // One less than the length of channel 0's queue, so an empty queue gives -1.
            // channelQueues must already be allocated.
            return channelQueues[0].Count - 1;
        }
    }

    /// <summary>
    /// Code range, channel and PWM bounds, tick rate and resolution, all filled in by
    /// InitialiseLimits.
    /// </summary>
    struct ChannelLimits {
        public int MinCode;
        public int MaxCode;
        public int OverrangeCode;
        public int ChannelCount;
        public int PwmLimit;
        public int AuxLimit;
        public int TicksPerSecond;
        public int ResolutionBits;
    }
}
