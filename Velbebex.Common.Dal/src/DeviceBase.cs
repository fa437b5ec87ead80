/*
 * Drives a scope unit through a DeviceHandle, making its calls under driver.SyncRoot. The
 * constructor looks up the unit's definition, then builds defaults, feature registry,
 * signal-generator handler and streamer in that order. DirectConfigure picks the unit's timebase
 * and sends channels, trigger and signal generators. RunCapture starts a block and polls until it
 * is ready. CollectData registers the destination arrays and reads the samples back. Check turns
 * every driver status but Ok into an InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Velbebex.Common.Dal;
using Velbebex.Common.Dal.Settings;
using Velbebex.Common.DalDefinitions;

/// <summary>
/// Driver of a scope unit reached through a DeviceHandle: registers the unit's features, sends the
/// model's settings, runs block captures and collects their data.
/// </summary>
public abstract partial class DeviceBase : DriverBase
{
    /// <summary>
    /// Feature id of a channel's enabled flag, also used by the logger driver.
    /// </summary>
    internal const int ChannelEnabledFeature = 12;
    /// <summary>
    /// Full-scale count; the count range is symmetric, −32512..32512.
    /// </summary>
    internal const short MaxCounts = 32512;

    protected readonly DeviceHandle driver;
    protected SiggenHandler siggenHandler;
    /// <summary>
    /// One controller per signal generator in the definition; SiggenController indexes it directly.
    /// </summary>
    private readonly SignalGenerator[] siggens;

    protected DeviceBase(DeviceHandle handle)
    {
        driver = handle;
        // driver is set first because RegisterFeatures and its lists read HasAdvancedTrigger and
        // HasProbeLight.
        SetHandle(handle);
        SetIdentity(handle.Model);
        DeviceRegistry.Definition definition = DeviceRegistry.FindDefinition(handle.Model.Variant);
        capabilities = definition.Capabilities;
        siggens = new SignalGenerator[definition.NumSiggens];
        for (int i = 0; i < siggens.Length; i++)
        {
            siggens[i] = new SignalGenerator();
        }
        // The definition's series picks the defaults class; one series gets a timing config built
        // from the variant.
        defaults = definition.Series == DeviceSeries.PS2000 ? new PS2000TimingConfig(definition.Variant) : new DeviceDefaults();
        // The definition's last input range becomes the default range.
        defaults.SetValue(14, definition.InputRanges[definition.InputRanges.Count - 1]);
        featureRegistry = new FeatureRegistry(this);
        RegisterFeatures(definition);
        siggenHandler = new DirectSiggenDriver(this);
        streamer = new Streamer(this);
    }

    private void RegisterFeatures(DeviceRegistry.Definition definition)
    {
        // Sample counts run from 2 to the definition's maximum.
        featureRegistry.Register<int>(3, 0, delegate { return new ValueRange<int>(2, definition.MaxSamples); }, new ComparableValueRule<int>(new NumSamplesFeature()));
        featureRegistry.Register<bool>(10, 0, delegate { return new List<bool> { false, true }; }, new DefaultValueRule<bool>(new ProgressiveBlockModeFeature()));
        for (int ch = 0; ch < NumChannels; ch++)
        {
            featureRegistry.Register<bool>(ChannelEnabledFeature, ch, delegate { return new List<bool> { false, true }; }, new DefaultValueRule<bool>(new ChannelEnabledFeature(), true));
            featureRegistry.Register<ChannelConfig>(14, ch, delegate { return new List<ChannelConfig>(definition.InputRanges); }, new DefaultValueRule<ChannelConfig>(new RangeInputFeature()));
            featureRegistry.Register<Coupling>(17, ch, delegate { return new List<Coupling>(definition.Couplings); }, new DefaultValueRule<Coupling>(new CouplingFeature(), Coupling.Dc1MOhm));
            // Offers Window only when the handle reports an advanced trigger; otherwise Level
            // alone.
            featureRegistry.Register<TriggerThresholdMode>(35, ch, delegate { return driver.HasAdvancedTrigger ? new List<TriggerThresholdMode> { TriggerThresholdMode.Level, TriggerThresholdMode.Window } : new List<TriggerThresholdMode> { TriggerThresholdMode.Level }; }, new DefaultValueRule<TriggerThresholdMode>(new ThresholdModeFeature()));
            featureRegistry.Register<float>(38, ch, delegate { return new ValueRange<float>(0f, 10f); }, new ComparableValueRule<float>(new HysteresisFeature()));
            // With the advanced trigger every direction value is offered; without it only Rising
            // and Falling.
            featureRegistry.Register<TriggerThresholdDirection>(40, ch, delegate { return driver.HasAdvancedTrigger ? new List<TriggerThresholdDirection>((TriggerThresholdDirection[])Enum.GetValues(typeof(TriggerThresholdDirection))) : new List<TriggerThresholdDirection> { TriggerThresholdDirection.Rising, TriggerThresholdDirection.Falling }; }, new DefaultValueRule<TriggerThresholdDirection>(new ThresholdDirectionFeature()));
        }
        // Delay, pulse source, pulse enable, qualifier and pulse direction exist only with the
        // advanced trigger.
        if (driver.HasAdvancedTrigger)
        {
            featureRegistry.Register<bool>(27, 0, delegate { return new List<bool> { false, true }; }, new DefaultValueRule<bool>(new TimeDelayEnabledFeature()));
            featureRegistry.Register<TriggerSource>(42, 0, QueryTriggerSources, new DefaultValueRule<TriggerSource>(new PulseSourceFeature()));
            featureRegistry.Register<bool>(45, 0, delegate { return new List<bool> { false, true }; }, new DefaultValueRule<bool>(new PulseEnabledFeature()));
            featureRegistry.Register<PulseWidthQualifierType>(46, 0, delegate { return new List<PulseWidthQualifierType>((PulseWidthQualifierType[])Enum.GetValues(typeof(PulseWidthQualifierType))); }, new DefaultValueRule<PulseWidthQualifierType>(new PulseWidthQualifierFeature()));
            featureRegistry.Register<TriggerThresholdDirection>(47, 0, delegate { return new List<TriggerThresholdDirection> { TriggerThresholdDirection.Rising, TriggerThresholdDirection.Falling, TriggerThresholdDirection.RisingOrFalling, TriggerThresholdDirection.Enter, TriggerThresholdDirection.Exit }; }, new DefaultValueRule<TriggerThresholdDirection>(new PulseThresholdDirectionFeature()));
        }
        featureRegistry.Register<TriggerSource>(21, 0, QueryTriggerSources, new DefaultValueRule<TriggerSource>(new TriggerSourceFeature()));
        featureRegistry.Register<TriggerMode>(25, 0, delegate { return new List<TriggerMode> { TriggerMode.None, TriggerMode.Auto, TriggerMode.Repeat, TriggerMode.Single }; }, new DefaultValueRule<TriggerMode>(new TriggerModeFeature()));
        featureRegistry.Register<float>(26, 0, delegate { return new ValueRange<float>(0f, 100f); }, new ComparableValueRule<float>(new PreTriggerFeature()));
        // The logic analyser: each port's enable, the trigger's enable and each input's direction.
        for (int port = 0; port < definition.NumLogicPorts; port++)
        {
            featureRegistry.Register<bool>(LogicAnalyserPort.EnabledFeature, port, delegate { return new List<bool> { false, true }; }, new DefaultValueRule<bool>(new PortEnabledFeature(), true));
        }
        if (definition.NumLogicPorts > 0)
        {
            featureRegistry.Register<bool>(81, 0, delegate { return new List<bool> { false, true }; }, new DefaultValueRule<bool>(new LogicTriggerEnabledFeature()));
        }
        // Eight inputs per logic port, each with its own direction: two ports register inputs 0 to
        // 15.
        for (int input = 0; input < definition.NumLogicPorts * 8; input++)
        {
            featureRegistry.Register<LogicAnalyserTriggerDirection>(82, input, delegate { return new List<LogicAnalyserTriggerDirection>((LogicAnalyserTriggerDirection[])Enum.GetValues(typeof(LogicAnalyserTriggerDirection))); }, new DefaultValueRule<LogicAnalyserTriggerDirection>(new LogicTriggerDirectionFeature()));
        }
        if (driver.HasProbeLight)
        {
            featureRegistry.Register<bool>(63, 0, delegate { return new List<bool> { false, true }; }, new DefaultValueRule<bool>(new ProbeLightFeature()));
        }
    }

    private List<TriggerSource> QueryTriggerSources(IDeviceModel deviceModel, IFeatureHandle<TriggerSource> feature)
    {
        // Analog channels come first, as indexes 0 to NumChannels − 1.
        List<TriggerSource> sources = new List<TriggerSource>();
        for (int ch = 0; ch < NumChannels; ch++)
        {
            sources.Add(new TriggerSource(ch));
        }
        // The logic analyser is a source too: the Logic type's pattern without analog sources.
        if (deviceModel.TriggerConfig.NumLogicAnalyserSources > 0)
        {
            sources.Add(new TriggerSource(deviceModel.TriggerConfig.GetLogicAnalyserSourceIndex()));
        }
        // The Logic type's sources: each set of two or more, in ascending order, joined by "&" (all)
        // or "|" (any).
        int count = sources.Count;
        // Each value of set picks a subset of the sources by its bits, lowest first. count is
        // fixed before the loop, so added expressions never join the combinations. Two sources
        // give only set 3, adding "0&1" and "0|1". Three give sets 3, 5, 6 and 7, adding eight
        // entries.
        for (int set = 1; set < 1 << count; set++)
        {
            List<string> parts = new List<string>();
            for (int i = 0; i < count; i++)
            {
                if ((set & 1 << i) != 0)
                {
                    // Uses each source's Channel number, the logic analyser's index included.
                    parts.Add(sources[i].Channel.ToString());
                }
            }
            if (parts.Count > 1)
            {
                sources.Add(new TriggerSource(string.Join("&", parts.ToArray())));
                sources.Add(new TriggerSource(string.Join("|", parts.ToArray())));
            }
        }
        return sources;
    }

    public override int NumSiggens
    {
        get { return siggens.Length; }
    }

    public override ISiggenController SiggenController(int channel)
    {
        // channel must be below NumSiggens; the array is indexed without a check.
        return siggens[channel];
    }

    internal DeviceHandle Driver
    {
        get { return driver; }
    }

    protected bool HasDirectSiggen()
    {
        return driver.HasBuiltInSiggen;
    }

    /// <summary>
    /// The unit's model group (DeviceRegistry) that picks its streamer.
    /// </summary>
    protected char ModelGroup
    {
        // Looked up in the registry on every read.
        get { return DeviceRegistry.FindDefinition(Identity.Variant).ModelGroup; }
    }

    internal override int MinAdcCounts
    {
        get { return -MaxCounts; }
    }

    internal override int MaxAdcCounts
    {
        get { return MaxCounts; }
    }

    protected override int NumBlockSamples
    {
        // The definition's maximum, looked up on every read.
        get { return DeviceRegistry.FindDefinition(Identity.Variant).MaxSamples; }
    }

    protected override bool Ping()
    {
        lock (driver.SyncRoot)
        {
            // Any status other than Ok gives false instead of throwing.
            return driver.PingUnit() == StandardDriverStatusCode.Ok;
        }
    }

    protected static void Check(StandardDriverStatusCode status)
    {
        if (status != StandardDriverStatusCode.Ok)
        {
            // The message carries the status's enum name.
            throw new InvalidOperationException("Driver call failed: " + status);
        }
    }

    /// <summary>
    /// Sends channels, trigger and signal generators as the model holds them.
    /// </summary>
    protected override void DirectConfigure(IDeviceModel deviceModel)
    {
        // Sends the whole configuration under one lock, so RunCapture's driver calls cannot fall
        // between channel and trigger settings.
        lock (driver.SyncRoot)
        {
            // The window's own model learns the interval the unit samples at, not only a capture's copy.
            FindTimebase(deviceModel);
            for (int ch = 0; ch < NumChannels; ch++)
            {
                IChannelConfig channel = deviceModel.ChannelConfig(ch);
                // Model and driver number channels alike; DeviceRegistry maps the model's range to
                // the driver's.
                Check(driver.SetChannel((NativeDriver.Channel)ch, channel.Enabled, channel.CouplingMode, DeviceRegistry.ToDriverRange(channel.ProbeRange.InputRange)));
            }
            ITriggerConfig trigger = deviceModel.TriggerConfig;
            int source = trigger.CurrentSource.Channel;
            // With no trigger, or a source outside the analog channels, the single-channel trigger
            // is switched off. A logic or multi-source condition may still be sent below.
            if (trigger.CurrentMode == TriggerMode.None || source < 0 || source >= NumChannels)
            {
                Check(driver.SetSimpleTrigger(false, NativeDriver.Channel.A, 0, DriverThresholdDirection.Rising, 0, 0));
            }
            else
            {
                TriggerConfiguration.ChannelTrigger properties = trigger.GetTriggerProperties(source);
                IVoltageConverter converter = VoltageConverterFactory.CreateConverter(deviceModel.ChannelConfig(source), false);
                // Only Falling is sent as falling; every other direction is sent as rising.
                DriverThresholdDirection direction = properties.ThresholdDirection == TriggerThresholdDirection.Falling ? DriverThresholdDirection.Falling : DriverThresholdDirection.Rising;
                // Auto passes 100 ms as the auto-trigger time; every other mode passes 0.
                short autoTriggerMs = (short)(trigger.CurrentMode == TriggerMode.Auto ? 100 : 0);
                if (driver.HasAdvancedTrigger)
                {
                    Check(driver.SetAdvancedTrigger(ToCondition((TriggerConfiguration)trigger, source, converter, autoTriggerMs)));
                    // Sends the delay only when enabled, and a negative delay as 0, since
                    // RunCapture widens the pre-trigger for it instead.
                    Check(driver.SetTriggerDelay(trigger.CurrentTimeDelayEnabled ? (uint)Math.Max(0f, ((TriggerConfiguration)trigger).TriggerDelay) : 0));
                }
                else
                {
                    // The level becomes ADC counts through the source channel's converter.
                    Check(driver.SetSimpleTrigger(true, (NativeDriver.Channel)source, (short)converter.ToAdcCounts(properties.LevelVolts), direction, 0, autoTriggerMs));
                }
            }
            // Built only with a trigger mode and the advanced trigger; when there is one, it is
            // sent after the single-source condition.
            TriggerCondition logic = trigger.CurrentMode == TriggerMode.None || !driver.HasAdvancedTrigger ? null : ToLogicCondition(deviceModel);
            if (logic != null)
            {
                Check(driver.SetAdvancedTrigger(logic));
            }
            if (driver.HasProbeLight)
            {
                Check(driver.SetProbeLight(deviceModel.InteractionConfig.ProbeLightEnabled));
            }
        }
        // Signal generators are sent after the lock is left; each send takes it again.
        DirectConfigureSiggen();
    }

    private static TriggerCondition ToCondition(TriggerConfiguration trigger, int source, IVoltageConverter converter, short autoTriggerMs)
    {
        TriggerConfiguration.ChannelTrigger properties = trigger.GetTriggerProperties(source);
        TriggerCondition condition = new TriggerCondition();
        condition.Channel = source;
        condition.Mode = properties.ThresholdMode;
        condition.Direction = properties.ThresholdDirection;
        short first = (short)converter.ToAdcCounts(properties.LevelVolts);
        // A level trigger uses one level for both bounds. A window orders its two levels, so
        // counts 8000 and 2000 become Lower 2000 and Upper 8000.
        short second = properties.ThresholdMode == TriggerThresholdMode.Window ? (short)converter.ToAdcCounts(properties.UpperLevelVolts) : first;
        condition.Lower = Math.Min(first, second);
        condition.Upper = Math.Max(first, second);
        condition.PulseEnabled = trigger.PulseEnabled;
        if (condition.PulseEnabled)
        {
            condition.PulseType = trigger.PulseType;
            condition.PulseDirection = trigger.PulseThresholdDirection;
            // Sends negative pulse widths as 0; the cast drops fractions.
            condition.PulseLower = (uint)Math.Max(0f, trigger.LowerPulseWidth);
            condition.PulseUpper = (uint)Math.Max(0f, trigger.UpperPulseWidth);
        }
        condition.AutoTriggerMs = autoTriggerMs;
        return condition;
    }

    /// <summary>
    /// The trigger of the logic analyser or of several sources (a source expression): one condition
    /// per analog source and, where the logic analyser takes part, its pattern, all or any of them
    /// as the expression joins them ('&amp;' or '|'); null for a single analog source. With the
    /// logic analyser trigger on and a source that does not name it (the Digital type claims no
    /// source), the pattern alone triggers.
    /// </summary>
    private TriggerCondition ToLogicCondition(IDeviceModel deviceModel)
    {
        TriggerConfiguration trigger = (TriggerConfiguration)deviceModel.TriggerConfig;
        TriggerSource source = trigger.CurrentSource;
        int logicAnalyser = trigger.GetLogicAnalyserSourceIndex();
        List<int> sources = new List<int>();
        foreach (TriggerChannel channel in SourceResolver.a(source, deviceModel))
        {
            // Keeps only the indexes of the resolved channels.
            sources.Add(channel.Index);
        }
        // With the logic analyser trigger on but missing from the source, the pattern replaces all
        // analog sources.
        if (trigger.NumLogicAnalyserSources > 0 && trigger.CurrentLATriggerEnabled && !sources.Contains(logicAnalyser))
        {
            sources = new List<int> { logicAnalyser };
        }
        // Runs after that replacement, so a single analog source yields null only when the logic
        // analyser trigger is off or the unit has no logic inputs.
        if (source.IsSingleChannel && !sources.Contains(logicAnalyser))
        {
            return null;
        }
        short autoTriggerMs = (short)(trigger.CurrentMode == TriggerMode.Auto ? 100 : 0);
        List<TriggerCondition> terms = new List<TriggerCondition>();
        foreach (int index in sources)
        {
            if (index == logicAnalyser)
            {
                TriggerCondition pattern = new TriggerCondition();
                pattern.Channel = TriggerCondition.DigitalPort0;
                // One direction per logic input, in input order.
                pattern.Pattern = new LogicAnalyserTriggerDirection[trigger.NumLogicAnalyserSources];
                for (int input = 0; input < pattern.Pattern.Length; input++)
                {
                    pattern.Pattern[input] = trigger.GetLogicAnalyserTriggerProperties(input).Direction;
                }
                pattern.AutoTriggerMs = autoTriggerMs;
                terms.Add(pattern);
            }
            else if (index >= 0 && index < NumChannels)
            {
                // Indexes that are neither the logic analyser nor an analog channel produce no
                // term.
                TriggerCondition term = ToCondition(trigger, index, VoltageConverterFactory.CreateConverter(deviceModel.ChannelConfig(index), false), autoTriggerMs);
                // Pulse qualification is dropped from every analog term.
                term.PulseEnabled = false;
                terms.Add(term);
            }
        }
        if (terms.Count == 0)
        {
            return null;
        }
        TriggerCondition first = terms[0];
        // The first term carries the rest in Others; a lone term gets an empty array.
        first.Others = terms.GetRange(1, terms.Count - 1).ToArray();
        // "0&1" sets All; "0|1" or no expression leaves it false.
        first.All = source.Expression != null && source.Expression.Contains("&");
        return first;
    }

    public override void SiggenConfigure()
    {
        DirectConfigureSiggen();
    }

    /// <summary>
    /// Sends every signal generator's settings.
    /// </summary>
    protected virtual void DirectConfigureSiggen()
    {
        for (int id = 0; id < NumSiggens; id++)
        {
            SignalGenerator siggen = siggens[id];
            // Arbitrary waves send the stored waveform straight to the handle; other types go
            // through siggenHandler.
            if (siggen.WaveType == WaveType.Arbitrary)
            {
                DirectConfigureSiggen(siggen.Enabled, (NativeDriver.Channel)id, siggen.CurrentFrequency.GetOrThrow(), siggen.Amplitude.GetOrThrow(), siggen.Offset.GetOrThrow(), siggen.ArbitraryWaveform);
            }
            else
            {
                DirectConfigureSiggen(siggen.Enabled, (NativeDriver.Channel)id, siggen.CurrentFrequency.GetOrThrow(), siggen.Amplitude.GetOrThrow(), siggen.Offset.GetOrThrow(), siggen.WaveType);
            }
        }
    }

    protected void DirectConfigureSiggen(bool enabled, NativeDriver.Channel channel, float frequency, float amplitude, float offset, WaveType waveType)
    {
        lock (driver.SyncRoot)
        {
            Check(siggenHandler.Send(enabled, channel, frequency, amplitude, offset, waveType));
        }
    }

    protected void DirectConfigureSiggen(bool enabled, NativeDriver.Channel channel, float frequency, float amplitude, float offset, short[] waveform)
    {
        lock (driver.SyncRoot)
        {
            Check(driver.SetSigGenArbitrary(enabled, channel, frequency, amplitude, offset, waveform));
        }
    }

    /// <summary>
    /// The unit's timebase whose interval comes nearest the model's sampling interval without
    /// going below it; the model then holds the unit's interval.
    /// </summary>
    protected uint FindTimebase(IDeviceModel deviceModel)
    {
        float wanted = deviceModel.SamplingConfig.CurrentSamplingInterval.ToNanoseconds();
        int numSamples = deviceModel.SamplingConfig.CurrentNumSamples;
        // Binary search over timebases 0 to int.MaxValue for the first interval at or above the
        // target.
        uint timebase = 0, last = int.MaxValue;
        float interval;
        int maxSamples;
        // The intervals grow with the timebase: halve the span until the first one not below it.
        while (timebase < last)
        {
            uint middle = timebase + (last - timebase) / 2;
            // A failed query counts as not below the target, so the search moves lower. If
            // timebases 0–3 are below a wanted 100 ns and 4 gives 128 ns, it ends at 4.
            if (driver.GetTimebase(middle, numSamples, out interval, 0, out maxSamples, 0) == StandardDriverStatusCode.Ok && interval < wanted)
            {
                timebase = middle + 1;
            }
            else
            {
                last = middle;
            }
        }
        // Queries the chosen timebase again, since the search may end without having queried it.
        driver.GetTimebase(timebase, numSamples, out interval, 0, out maxSamples, 0);
        SamplingConfig sampling = deviceModel.SamplingConfig as SamplingConfig;
        if (sampling != null)
        {
            // Only a concrete SamplingConfig takes the interval, rounded to whole nanoseconds.
            sampling.ConfigureSamplingInterval(TimeInterval.FromNanoseconds((ulong)Math.Round(interval)));
        }
        // int.MaxValue if every queried interval was below the target.
        return timebase;
    }

    protected override void RunCapture(IDeviceModel deviceModel)
    {
        int numSamples = deviceModel.SamplingConfig.CurrentNumSamples;
        // The unit's delay counts forward only: a negative delay takes that many more samples
        // before the trigger event, which then falls that much after the trigger point.
        float delay = deviceModel.TriggerConfig.CurrentTimeDelayEnabled ? ((TriggerConfiguration)deviceModel.TriggerConfig).TriggerDelay : 0f;
        // Example: 1000 samples, 25% pre-trigger and a delay of −100 give 250 + 100 = 350 before
        // the trigger and 650 after. Positive delays add nothing, and the pre-trigger never
        // exceeds numSamples.
        int preTrigger = Math.Min(numSamples, (int)(numSamples * deviceModel.TriggerConfig.CurrentPreTrigger / 100f) + (int)Math.Max(0f, -delay));
        lock (driver.SyncRoot)
        {
            int timeIndisposedMs;
            // FindTimebase also updates the model's interval; the segment comes from the memory
            // config.
            Check(driver.RunBlock(preTrigger, numSamples - preTrigger, FindTimebase(deviceModel), 0, out timeIndisposedMs, deviceModel.MemoryConfig.CurrentSegment, null, IntPtr.Zero));
        }
        bool ready = false;
        // Polls every millisecond, taking the lock per check; a failed status throws out of the
        // loop.
        while (!ready && !Cancelled)
        {
            lock (driver.SyncRoot)
            {
                Check(driver.IsReady(out ready));
            }
            if (!ready)
            {
                Thread.Sleep(1);
            }
        }
    }

    protected override void StopCapture()
    {
        lock (driver.SyncRoot)
        {
            driver.Stop();
        }
    }

    /// <summary>
    /// Reads count samples from startSample of the segment into data, one value per
    /// downSampleRatio samples.
    /// </summary>
    public override void CollectData(ref DataBuffer data, IDeviceModel deviceModel, uint startSample, uint count, uint downSampleRatio, ushort segmentIndex, ObservableFlag cancel)
    {
        lock (driver.SyncRoot)
        {
            for (int ch = 0; ch < NumChannels; ch++)
            {
                // Disabled channels register null with length 0.
                short[] buffer = deviceModel.ChannelConfig(ch).Enabled ? data.Channel(ch) : null;
                Check(driver.SetDataBuffer((NativeDriver.Channel)ch, buffer, buffer == null ? 0 : buffer.Length, segmentIndex));
            }
            for (int port = 0; port < deviceModel.NumLogicAnalysers; port++)
            {
                short[] buffer = deviceModel.LogicAnalyser(port).Enabled ? data.Port(port) : null;
                // Logic ports use driver channel numbers from DigitalPort0 upward.
                Check(driver.SetDataBuffer((NativeDriver.Channel)(TriggerCondition.DigitalPort0 + port), buffer, buffer == null ? 0 : buffer.Length, segmentIndex));
            }
            uint numSamples = count;
            short overflow;
            // Ratios above 1 decimate. The driver writes back how many samples it delivered, and
            // that count becomes data.NumSamples.
            Check(driver.GetValues(startSample, ref numSamples, downSampleRatio, downSampleRatio > 1 ? IFeatureValue.DownSampleRatioMode.Decimate : IFeatureValue.DownSampleRatioMode.None, segmentIndex, out overflow));
            data.NumSamples = numSamples;
            data.CaptureTime = DateTime.Now;
        }
    }
}
