/*
 * Holds a fixed table of device definitions, built once in the static constructor and handed out
 * by variant, plus the single IDeviceCapabilities object that lists the series and variants. Each
 * Definition expands a lowest and highest InputRange into symmetric volt ranges taken from
 * rangeVolts, and it lays out one capability entry per analog channel followed by the digital I/O
 * lines. RangeVolts and ToDriverRange convert between an InputRange and the same table, so the
 * enum's integer value is an index into rangeVolts and must stay in step with it. The dictionary
 * is only read after the static constructor has filled it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Velbebex.Common.Dal;
using Velbebex.Common.DalDefinitions;

/// <summary>
/// The series and variants the program knows: their input ranges, channels, memory and generators,
/// and which of them a search may look for.
/// </summary>
public static class DeviceRegistry
{
    /// <summary>
    /// Volts of each range's upper limit, in ascending order; a range runs from -v to +v. Both
    /// conversions below and every Definition index this array, so inserting or reordering entries
    /// shifts the meaning of every InputRange value.
    /// </summary>
    private static readonly float[] rangeVolts = { 0.01f, 0.02f, 0.05f, 0.1f, 0.2f, 0.5f, 1f, 2f, 5f, 10f, 20f, 50f };

    private static readonly Dictionary<DeviceVariant, Definition> definitions = new Dictionary<DeviceVariant, Definition>();

    /// <summary>
    /// The one capabilities object returned by GetFactory; it is created after the definitions,
    /// although it reads them only when EnabledVariants is asked for.
    /// </summary>
    private static readonly Factory factory;

    static DeviceRegistry()
    {
        // These calls read rangeVolts, which the static field initializers have already set before
        // this body runs. The sixth argument is the sample memory: 1 << 20 is 1,048,576 and 16 <<
        // 20 is 16,777,216.
        Add(new Definition(DeviceVariant.Demo, DeviceSeries.Demo, 2, IFeatureValue.InputRange.Range50mV, IFeatureValue.InputRange.Range20V, 1 << 20, 1, 'A'));
        Add(new Definition(DeviceVariant.PS2104, DeviceSeries.PS2000, 1, IFeatureValue.InputRange.Range50mV, IFeatureValue.InputRange.Range20V, 8000, 0, 'B'));
        Add(new Definition(DeviceVariant.PS2105, DeviceSeries.PS2000, 1, IFeatureValue.InputRange.Range50mV, IFeatureValue.InputRange.Range20V, 24000, 0, 'B'));
        Add(new Definition(DeviceVariant.PS2203, DeviceSeries.PS2000, 2, IFeatureValue.InputRange.Range50mV, IFeatureValue.InputRange.Range20V, 8000, 1, 'S'));
        Add(new Definition(DeviceVariant.PS2204, DeviceSeries.PS2000, 2, IFeatureValue.InputRange.Range50mV, IFeatureValue.InputRange.Range20V, 8000, 1, 'S'));
        Add(new Definition(DeviceVariant.PS2205, DeviceSeries.PS2000, 2, IFeatureValue.InputRange.Range50mV, IFeatureValue.InputRange.Range20V, 16000, 1, 'S'));
        Add(new Definition(DeviceVariant.PS2205_03, DeviceSeries.PS2000, 2, IFeatureValue.InputRange.Range50mV, IFeatureValue.InputRange.Range20V, 16000, 1, 'S'));
        Add(new Definition(DeviceVariant.DrDaq, DeviceSeries.DrDaq, 4, IFeatureValue.InputRange.Range1V, IFeatureValue.InputRange.Range1V, 16000, 0, 'S', 4, 2));
        Add(new Definition(DeviceVariant.PS4224, DeviceSeries.PS4000, 2, IFeatureValue.InputRange.Range50mV, IFeatureValue.InputRange.Range20V, 16 << 20, 0, 'S'));
        Add(new Definition(DeviceVariant.PS4224MSO, DeviceSeries.PS4000, 2, IFeatureValue.InputRange.Range50mV, IFeatureValue.InputRange.Range20V, 16 << 20, 0, 'S', numLogicPorts: 2));
        Add(new Definition(DeviceVariant.PS5204, DeviceSeries.PS5000, 2, IFeatureValue.InputRange.Range100mV, IFeatureValue.InputRange.Range20V, 16 << 20, 1, 'B'));
        Add(new Definition(DeviceVariant.PS6402, DeviceSeries.PS6000, 4, IFeatureValue.InputRange.Range50mV, IFeatureValue.InputRange.Range20V, 16 << 20, 1, 'A'));
        // The order of this list is the order EnabledSeries reports.
        factory = new Factory(new List<DeviceSeries> { DeviceSeries.PS2000, DeviceSeries.PS4000, DeviceSeries.PS5000, DeviceSeries.PS6000, DeviceSeries.DrDaq, DeviceSeries.Demo });
    }

    private static void Add(Definition definition)
    {
        // The indexer replaces an earlier definition of the same variant instead of throwing, so a
        // repeated variant keeps its last entry.
        definitions[definition.Variant] = definition;
    }

    public static IDeviceCapabilities GetFactory()
    {
        return factory;
    }

    public static Definition FindDefinition(DeviceVariant variant)
    {
        Definition definition;
        // Every variant not added in the static constructor throws an ArgumentException naming the
        // variant.
        if (!definitions.TryGetValue(variant, out definition))
        {
            throw new ArgumentException("Unknown device variant " + variant);
        }
        return definition;
    }

    public static float RangeVolts(IFeatureValue.InputRange range)
    {
        // Returns only the upper limit; a value outside 0 to 11 throws IndexOutOfRangeException.
        return rangeVolts[(int)range];
    }

    /// <summary>
    /// The driver range of an input range (by its upper limit).
    /// </summary>
    public static IFeatureValue.InputRange ToDriverRange(ChannelConfig inputRange)
    {
        // Exact float comparison works for ranges a Definition built, because their Max comes from
        // the same table entries. For example, a Max of 0.5 gives index 5, while 0.4 is not found
        // and throws.
        int index = Array.IndexOf(rangeVolts, inputRange.Max.Value);
        if (index < 0)
        {
            throw new ArgumentOutOfRangeException("inputRange");
        }
        return (IFeatureValue.InputRange)index;
    }

    public class Definition
    {
        private readonly DeviceVariant variant;
        private readonly DeviceSeries series;
        private readonly ReadOnlyCollection<ChannelConfig> inputRanges;
        private readonly CapabilitySet capabilities;
        private readonly int maxSamples;
        private readonly int numSiggens;
        private readonly char modelGroup;
        private readonly int numLogicPorts;

        public Definition(DeviceVariant variant, DeviceSeries series, int numChannels, IFeatureValue.InputRange lowest, IFeatureValue.InputRange highest, int maxSamples, int numSiggens, char modelGroup, int numDigitalIo = 0, int numPwm = 0, int numLogicPorts = 0)
        {
            this.numLogicPorts = numLogicPorts;
            this.modelGroup = modelGroup;
            this.variant = variant;
            this.series = series;
            List<ChannelConfig> ranges = new List<ChannelConfig>();
            // Inclusive at both ends: for values 2 and 10 this adds nine ranges, ±0.05 V to ±20 V.
            // If lowest is above highest the list stays empty, and if they are equal it holds a
            // single range.
            for (int r = (int)lowest; r <= (int)highest; r++)
            {
                ranges.Add(new ChannelConfig(-rangeVolts[r], rangeVolts[r]));
            }
            inputRanges = ranges.AsReadOnly();
            // The digital I/O lines follow the channels; the first numPwm of them can also give PWM.
            Capability[] caps = new Capability[numChannels + numDigitalIo];
            for (int ch = 0; ch < numChannels; ch++)
            {
                caps[ch] = Capability.Analog;
            }
            for (int line = 0; line < numDigitalIo; line++)
            {
                // Example: 4 channels, 4 lines and numPwm 2 give caps 0–3 Analog, caps 4 and 5
                // DigitalIo|Pwm, and caps 6 and 7 DigitalIo. A numPwm larger than numDigitalIo
                // just marks every line as PWM.
                caps[numChannels + line] = line < numPwm ? Capability.DigitalIo | Capability.Pwm : Capability.DigitalIo;
            }
            capabilities = new CapabilitySet(caps, series == DeviceSeries.Demo);
            this.maxSamples = maxSamples;
            this.numSiggens = numSiggens;
        }

        public DeviceVariant Variant
        {
            get { return variant; }
        }

        public DeviceSeries Series
        {
            get { return series; }
        }

        public ReadOnlyCollection<ChannelConfig> InputRanges
        {
            get { return inputRanges; }
        }

        public Coupling[] Couplings
        {
            // A new array is made on each read, so a caller that changes it does not affect other
            // callers; every definition offers the same two couplings.
            get { return new Coupling[] { Coupling.Dc1MOhm, Coupling.Low }; }
        }

        public CapabilitySet Capabilities
        {
            get { return capabilities; }
        }

        public int MaxSamples
        {
            get { return maxSamples; }
        }

        public int NumSiggens
        {
            get { return numSiggens; }
        }

        /// <summary>
        /// The 8-bit digital (logic analyser) ports beside the analog channels.
        /// </summary>
        public int NumLogicPorts
        {
            get { return numLogicPorts; }
        }

        /// <summary>
        /// The group of models within the series that share a driver behaviour (A advanced,
        /// S standard, B to E the 5000 series' groups).
        /// </summary>
        public char ModelGroup
        {
            get { return modelGroup; }
        }
    }

    /// <summary>
    /// Demo mode is allowed unless the environment variable GARRARIO_DEMO is "0".
    /// </summary>
    private sealed class Factory : IDeviceCapabilities
    {
        private readonly ReadOnlyCollection<DeviceSeries> series;

        public Factory(List<DeviceSeries> series)
        {
            this.series = series.AsReadOnly();
        }

        public ReadOnlyCollection<DeviceVariant> EnabledVariants
        {
            // Copies the registry's keys on each read, so the list holds every registered variant
            // and cannot alter the registry.
            get { return new List<DeviceVariant>(definitions.Keys).AsReadOnly(); }
        }

        public ReadOnlyCollection<DeviceSeries> EnabledSeries
        {
            get { return series; }
        }

        public bool IsAutomotiveDemo
        {
            // Always false here.
            get { return false; }
        }

        public bool DemoModeAllowed
        {
            // The variable is read on every call, so a change made while the program runs is seen.
            // An unset variable gives null and so allows demo mode.
            get { return Environment.GetEnvironmentVariable("GARRARIO_DEMO") != "0"; }
        }
    }
}
