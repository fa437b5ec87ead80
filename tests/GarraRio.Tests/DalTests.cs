/*
 * Opens the demo device through the device search and checks block capture, range setting, setting
 * rules, feature dependants, sample-grid interpolation and streaming. OpenDemo gives a model,
 * RangeOf picks a probe range by its full-scale volts, and CaptureVolts runs one block capture and
 * returns both the raw counts and their voltages. The class sits in the GARRARIO_SCOPE xUnit
 * collection, so its tests do not run in parallel with others in that collection while one of them
 * changes that environment variable.
 */
using System;
using System.Linq;
using System.Threading;
using Velbebex.Common.Dal;
using Velbebex.Common.DalDefinitions;
using Xunit;

[Collection("GARRARIO_SCOPE")]
public class DalTests
{
    private static IDeviceModel OpenDemo(out IDevice device)
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        // The tests rely on this search, with no series named, offering the Demo unit that
        // SelectDevice then picks.
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        DeviceConnection connection = manager.SelectDevice(null, false, false, null);
        Assert.NotNull(connection);
        Assert.Equal(DeviceSeries.Demo, connection.DeviceId.Series);
        device = connection.Open();
        return device.CreateModel(false);
    }

    private static ProbeRangeInfo RangeOf(IChannelConfig channel, float volts)
    {
        foreach (ProbeRangeInfo range in channel.ProbeRangeChoices)
        {
            // Exact float match on the range maximum; when no range matches, the call throws.
            if (range.InputRange.Max.Value == volts)
            {
                return range;
            }
        }
        throw new ArgumentException("no range " + volts);
    }

    private static float[] CaptureVolts(IDeviceModel model, int channel, out short[] counts)
    {
        // Waits up to 5 s for the block before asking for its data.
        model.BeginCapture(null).AsyncWaitHandle.WaitOne(5000);
        DataBuffer data = null;
        ManualResetEvent done = new ManualResetEvent(false);
        int n = model.SamplingConfig.CurrentNumSamples;
        // The callback stores the buffer and sets the event, so the test can block until the data
        // arrives; the request asks for samples 0 to n as one block.
        model.Device.RequestData(new ObservableFlag(), model, delegate(DataBuffer d) { data = d; done.Set(); }, new DataRequest(0, (uint)n, 1, DataRequestType.Block), 0);
        Assert.True(done.WaitOne(5000));
        // Raw counts for the channel; the converter built from that channel's configuration turns
        // them into volts.
        counts = data.Channel(channel);
        float[] volts = new float[data.NumSamples];
        VoltageConverterFactory.CreateConverter(model.ChannelConfig(channel), false).ToVolts(counts, volts, volts.Length);
        return volts;
    }

    [Fact]
    public void SearchFindsTheDemoUnitAndOpeningGivesAModel()
    {
        IDevice device;
        IDeviceModel model = OpenDemo(out device);
        Assert.Same(device, model.Device);
        Assert.Equal(2, model.NumChannels);
        Assert.True(model.CanCapture);
    }

    [Fact]
    public void SearchFindsTheStandInUnitOnlyWhenTheSettingNamesOne()
    {
        // Cleared first so the first search runs with no unit named and finds nothing.
        Environment.SetEnvironmentVariable("GARRARIO_SCOPE", null);
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.PS4000, null, new DeviceSeries[0], false);
        Assert.Null(manager.SelectDevice(null, false, false, null));
        // The value names a series and a variant, and the connection that is found reports that
        // variant.
        Environment.SetEnvironmentVariable("GARRARIO_SCOPE", "PS4000/PS4224");
        try
        {
            manager.EnumerateDevices(DeviceSeries.PS4000, null, new DeviceSeries[0], false);
            DeviceConnection connection = manager.SelectDevice(null, false, false, null);
            Assert.Equal(DeviceVariant.PS4224, connection.DeviceId.Variant);
            IDeviceModel model = connection.Open().CreateModel(false);
            short[] counts;
            float[] volts = CaptureVolts(model, 1, out counts);
            Assert.InRange(MaxVolts(volts), 0.99f, 1.01f);
        }
        finally
        {
            // Cleared in finally so that a failed assert leaves no unit named for later tests.
            Environment.SetEnvironmentVariable("GARRARIO_SCOPE", null);
        }
    }

    [Fact]
    public void BlockCaptureGivesTheGeneratorSignalInVolts()
    {
        IDevice device;
        IDeviceModel model = OpenDemo(out device);
        SignalGenerator generator = (SignalGenerator)device.SiggenController(0);
        generator.Enabled = true;
        generator.Frequency = 1000f;
        generator.AmplitudeVolts = 1f;
        ((TriggerConfiguration)model.TriggerConfig).Mode = TriggerMode.Auto;
        short[] counts;
        float[] volts = CaptureVolts(model, 0, out counts);
        Assert.Equal(1000, volts.Length);
        double interval = model.SamplingConfig.CurrentSamplingInterval.TimeUnitsToMicroseconds() * 1e-6;
        for (int i = 0; i < volts.Length; i++)
        {
            // Every sample is within 20 mV of a 1 V, 1 kHz sine that starts at phase zero at
            // sample 0.
            Assert.InRange(volts[i] - Math.Sin(2 * Math.PI * 1000 * i * interval), -0.02, 0.02);
        }
    }

    [Fact]
    public void RangeSetThroughTheFeatureReachesTheDriver()
    {
        IDevice device;
        IDeviceModel model = OpenDemo(out device);
        IChannelConfig channel = model.ChannelConfig(1);
        short[] wide;
        float[] voltsWide = CaptureVolts(model, 1, out wide);
        int wideMax = Max(wide);
        channel.ProbeRange = RangeOf(channel, 2f);
        Assert.Equal(2f, channel.ProbeRange.InputRange.Max.Value);
        short[] narrow;
        float[] voltsNarrow = CaptureVolts(model, 1, out narrow);
        // Counts are read on the default range and again on the 2 V one. The peak in counts grows
        // about tenfold while the peak in volts moves by at most 10 mV, so both the raw readings
        // and the conversion follow the new range.
        Assert.InRange((float)Max(narrow) / wideMax, 9.9f, 10.1f);
        Assert.InRange(MaxVolts(voltsNarrow) - MaxVolts(voltsWide), -0.01f, 0.01f);
    }

    private static float MaxVolts(float[] values)
    {
        float max = 0;
        foreach (float v in values)
        {
            max = Math.Max(max, Math.Abs(v));
        }
        return max;
    }

    private static int Max(short[] values)
    {
        // Widens to int before Math.Abs, which throws on short.MinValue; an empty array gives 0.
        int max = 0;
        foreach (short v in values)
        {
            max = Math.Max(max, Math.Abs((int)v));
        }
        return max;
    }

    [Fact]
    public void ValuesTheRulesRefuseAreNotStored()
    {
        IDevice device;
        IDeviceModel model = OpenDemo(out device);
        model.SamplingConfig.ConfigureNumSamples(2000);
        Assert.Equal(2000, model.SamplingConfig.CurrentNumSamples);
        // 100,000,000 samples is refused and the earlier 2000 stays.
        model.SamplingConfig.ConfigureNumSamples(100000000);
        Assert.Equal(2000, model.SamplingConfig.CurrentNumSamples);
        model.ChannelConfig(0).CouplingMode = Coupling.Low;
        Assert.Equal(Coupling.Low, model.ChannelConfig(0).CouplingMode);
        model.ChannelConfig(0).CouplingMode = Coupling.Threshold;
        // The refused coupling reads back as Dc1MOhm, not the Low set just before.
        Assert.Equal(Coupling.Dc1MOhm, model.ChannelConfig(0).CouplingMode);
    }

    [Fact]
    public void ADependantRunsWhenItsFeatureIsSetWhileOperationsAreSuspended()
    {
        IDevice device;
        IDeviceModel model = OpenDemo(out device);
        // Cast so the test can attach handlers and call Set with an int.
        FeatureBase<int> samples = (FeatureBase<int>)model.GetFeatures().Find(FeatureId.a(3));
        int runs = 0;
        CoreDependantFeaturesHandler later = delegate { runs++; };
        samples.CoreDependantFeaturesLater += later;
        // The same handler is both subscribed and queued as suspended; the asserts expect one run
        // in all and an empty queue after Set.
        samples.SuspendedOperations = new System.Collections.Generic.List<CoreDependantFeaturesHandler> { later };
        ChangeCategories changed = ChangeCategories.None;
        Assert.True(samples.Set(model, 2000, ref changed));
        Assert.Equal(1, runs);
        Assert.Empty(samples.SuspendedOperations);
    }

    [Fact]
    public void ReadingsAreInterpolatedOntoTheSampleGrid()
    {
        IDevice device;
        IDeviceModel model = OpenDemo(out device);
        long interval = (long)Math.Round(model.SamplingConfig.CurrentSamplingInterval.TimeUnitsToMicroseconds() * 1000.0f);
        SampleRingBuffer ring = new SampleRingBuffer(10, 1, model);
        // readings at a quarter interval and at two intervals (times count from -1): the one grid point between is at one interval
        ring.AddSample(new short[] { 0 }, interval / 4 - 1);
        ring.AddSample(new short[] { 7000 }, 2 * interval - 1);
        // Reads the private per-channel buffer by reflection and takes channel 0.
        short[] samples = ((short[][])typeof(SampleRingBuffer).GetField("buffer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ring))[0];
        Assert.Equal(new short[] { 3000, 0 }, samples.Take(2));
    }

    [Fact]
    public void StreamingCaptureDeliversBlocks()
    {
        IDevice device;
        IDeviceModel model = OpenDemo(out device);
        ManualResetEvent delivered = new ManualResetEvent(false);
        int samples = 0;
        // The callback keeps the sample count of the latest delivery and signals; the test needs
        // only one delivery within 5 s.
        ProgressiveCapture capture = new ProgressiveCapture(delegate(ProgressiveCapture c) { samples = c.SamplesTaken; delivered.Set(); });
        capture.Configure(model, 1000, new SamplingProvider(1e-6f));
        model.BeginCapture(null, capture);
        Assert.True(delivered.WaitOne(5000));
        Assert.True(samples > 0);
    }
}
