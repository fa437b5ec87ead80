/*
 * Drives the trigger adapters, controller and pre-trigger calculator against the demo unit. It
 * checks both the trigger configuration they write and where the trigger lands in a real capture.
 * Each test opens a fresh demo model through OpenDemo, attaches a controller or adapter, puts the
 * trigger in Repeat and reads volts through CaptureVolts. Without a pre-trigger the tests read the
 * trigger point at sample 0; with one, they read it at that fraction of the capture. xUnit never
 * runs tests of the GARRARIO_SCOPE collection in parallel with each other.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Velbebex.Common.Dal;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;
using Xunit;

[Collection("GARRARIO_SCOPE")]
public class TriggerTests
{
    private static IDeviceModel OpenDemo()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        DeviceConnection connection = manager.SelectDevice(null, false, false, null);
        // Every test that opens a unit here fails at once if the selection does not give the demo
        // unit.
        Assert.Equal(DeviceSeries.Demo, connection.DeviceId.Series);
        return connection.Open().CreateModel(false);
    }

    private static TriggerController AttachedController(IDeviceModel model)
    {
        TriggerController controller = new TriggerController(model, null, null);
        // Attaching links the controller to the model, so later adapter and calculator calls write
        // into the trigger configuration that the tests read back.
        controller.AttachToDeviceModel();
        return controller;
    }

    /// <summary>
    /// Starts one capture, requests the whole block of CurrentNumSamples samples, and converts the
    /// chosen channel's raw values to volts with a converter built from that channel's
    /// configuration. It is internal so that the UI tests capture the same way.
    /// </summary>
    internal static float[] CaptureVolts(IDeviceModel model, int channel)
    {
        model.BeginCapture(null).AsyncWaitHandle.WaitOne(5000);
        DataBuffer data = null;
        ManualResetEvent done = new ManualResetEvent(false);
        model.Device.RequestData(new ObservableFlag(), model, delegate(DataBuffer d) { data = d; done.Set(); }, new DataRequest(0, (uint)model.SamplingConfig.CurrentNumSamples, 1, DataRequestType.Block), 0);
        Assert.True(done.WaitOne(5000));
        float[] volts = new float[data.NumSamples];
        VoltageConverterFactory.CreateConverter(model.ChannelConfig(channel), false).ToVolts(data.Channel(channel), volts, volts.Length);
        return volts;
    }

    [Theory]
    [InlineData(TriggerThresholdDirection.Rising)]
    [InlineData(TriggerThresholdDirection.Falling)]
    public void EdgeTriggerSetThroughTheAdaptersStartsTheCaptureAtTheCrossing(TriggerThresholdDirection direction)
    {
        IDeviceModel model = OpenDemo();
        // A 1 kHz, 1 V signal gives a waveform that crosses the 0.5 V threshold in both
        // directions.
        SignalGenerator generator = (SignalGenerator)model.Device.SiggenController(0);
        generator.Enabled = true;
        generator.Frequency = 1000f;
        generator.AmplitudeVolts = 1f;
        TriggerController controller = AttachedController(model);
        TriggerAdapterBase adapter = controller.GetTriggerAdapter();
        // Picking B and then A makes the adapter change source before it settles on A, so the
        // assertions cover a source chosen after another one.
        adapter.SetSources(new[] { 1 });
        adapter.SetSources(new[] { 0 });
        adapter.DirectionAdapter.SetDirection(direction);
        adapter.SourceSyncAdapters[0].SetUpperThreshold(0.5f);
        controller.TriggerConfig.Mode = TriggerMode.Repeat;

        Assert.Equal(0, controller.TriggerConfig.CurrentSource.Channel);
        Assert.Equal(direction, controller.TriggerConfig.GetTriggerProperties(0).ThresholdDirection);
        Assert.Equal(0.5f, controller.TriggerConfig.GetTriggerProperties(0).LevelVolts);
        float[] volts = CaptureVolts(model, 0);
        // Sample 0 is the trigger point and must lie within 0.05 V of the 0.5 V level. Five
        // samples later the signal must have moved the way the chosen edge goes.
        Assert.InRange(volts[0], 0.45f, 0.55f);
        Assert.Equal(direction == TriggerThresholdDirection.Rising, volts[5] > volts[0]);
    }

    [Fact]
    public void TheDemoUnitOffersTheAnalogTypesAndRefusesThoseNeedingALogicAnalyser()
    {
        TriggerController controller = AttachedController(OpenDemo());
        List<AdvancedTriggerType> types = new List<AdvancedTriggerType>(controller.GetAvailableTypes());
        Assert.Contains(AdvancedTriggerType.Runt, types);
        Assert.DoesNotContain(AdvancedTriggerType.Logic, types);
        // Digital is not offered here, so asking for it leaves the plain edge type. Window is
        // offered and is accepted.
        controller.SetAdvancedType(AdvancedTriggerType.Digital);
        Assert.Equal(AdvancedTriggerType.NonAdvancedEdge, controller.GetAdvancedType());
        controller.SetAdvancedType(AdvancedTriggerType.Window);
        Assert.Equal(AdvancedTriggerType.Window, controller.GetAdvancedType());
    }

    [Theory]
    [InlineData((int)AdvancedTriggerType.Window, TriggerThresholdMode.Window, false)]
    [InlineData((int)AdvancedTriggerType.PulseWidth, TriggerThresholdMode.Level, true)]
    [InlineData((int)AdvancedTriggerType.Runt, TriggerThresholdMode.Window, false)]
    [InlineData((int)AdvancedTriggerType.WindowDropout, TriggerThresholdMode.Window, true)]
    public void EachAdvancedTypeWritesItsThresholdModeAndPulseQualifier(int type, TriggerThresholdMode mode, bool pulse)
    {
        IDeviceModel model = OpenDemo();
        TriggerController controller = AttachedController(model);
        controller.TriggerConfig.Mode = TriggerMode.Repeat;
        controller.SetAdvancedType((AdvancedTriggerType)type);
        int source = controller.GetTriggerAdapter().MainSource;
        Assert.Equal(mode, model.TriggerConfig.GetTriggerProperties(source).ThresholdMode);
        Assert.Equal(pulse, model.TriggerConfig.PulseEnabled);
    }

    [Fact]
    public void APulseWidthTriggerFiresAtTheEndOfAQualifyingPulse()
    {
        IDeviceModel model = OpenDemo();
        TriggerController controller = AttachedController(model);
        controller.TriggerConfig.Mode = TriggerMode.Repeat;
        controller.SetAdvancedType(AdvancedTriggerType.PulseWidth);
        controller.GetTriggerAdapter().SetSources(new[] { 1 });
        controller.TriggerConfig.PulseType = PulseWidthQualifierType.GreaterThan;
        // Pulses longer than 300 µs qualify. The type turns B's direction to Falling, so the
        // capture starts as B falls through zero at the end of such a pulse.
        controller.GetPreTriggerCalculator().SetLowerTime(300f);
        Assert.Equal(TriggerThresholdDirection.Falling, model.TriggerConfig.GetTriggerProperties(1).ThresholdDirection);
        float[] volts = CaptureVolts(model, 1);
        Assert.InRange(volts[0], -0.05f, 0.05f);
        Assert.True(volts[5] < volts[0]);
    }

    [Fact]
    public void LogicPatternStartsOnTheFirstSourceAndASinglePinBecomesTheTriggerSource()
    {
        IDeviceModel model = OpenDemo();
        TriggerAdapterBase logic = TriggerAdapterFactory.Create(AdvancedTriggerType.Logic, model, true);
        logic.AttachToDeviceModel();
        Assert.Equal(new[] { 0 }, new List<int>(logic.SourcesInUse));
        // Turning pin 1 on adds it after pin 0. Turning pin 0 off then leaves pin 1 alone, and pin
        // 1 becomes the current source.
        logic.SimpleLogicAdapter.SetState(1, true);
        Assert.Equal(new[] { 0, 1 }, new List<int>(logic.SourcesInUse));
        logic.SimpleLogicAdapter.SetState(0, false);
        Assert.Equal(1, model.TriggerConfig.CurrentSource.Channel);
    }

    [Fact]
    public void TriggerDelayGoesNoFurtherBackThanThePreTrigger()
    {
        IDeviceModel model = OpenDemo();
        ((TriggerConfiguration)model.TriggerConfig).PreTrigger = 25f;
        PreTriggerCalculator calculator = AttachedController(model).GetPreTriggerCalculator();
        Assert.Equal(25f, model.TriggerConfig.CurrentPreTrigger, 3);
        // With a 25 % pre-trigger, a delay of minus the whole collection time is clamped to minus
        // a quarter of it: for a 1000 µs collection, -1000 µs becomes -250 µs. A positive delay of
        // 10 µs is kept as it is.
        float collectionUs = model.SamplingConfig.CalculateCollectionTime().Value * 1e6f;
        calculator.TimeDelay = -collectionUs;
        Assert.Equal(-0.25f * collectionUs, calculator.TimeDelay, 3);
        calculator.TimeDelay = 10f;
        Assert.Equal(10f, calculator.TimeDelay);
    }

    /// <summary>
    /// The unit applies the delay only while it is on, and the pre-trigger asked for counts it only
    /// then; a mode switch re-attaches the calculator, which keeps what was asked for.
    /// </summary>
    [Fact]
    public void ThePreTriggerAskedForCountsTheDelayOnlyWhileItIsOnAndStaysOverModeSwitches()
    {
        IDeviceModel model = OpenDemo();
        CaptureWindow2 window = new CaptureWindow2(model, Velbebex.GarraRio.Gui.CaptureWindowType.Scope);
        window.AttachComponents();
        TriggerController controller = window.GetTriggerController();
        PreTriggerCalculator calculator = controller.GetPreTriggerCalculator();
        controller.TriggerConfig.Mode = TriggerMode.Repeat;
        controller.TriggerConfig.TimeDelayEnabled = true;
        // The pre-trigger is asked for again after the delay is set, so the calculator recomputes
        // the device value with the delay counted. 50 % with 195 samples of delay must come out at
        // about 40 %.
        calculator.SetPreTrigger(50f);
        calculator.TimeDelay = -195 * model.SamplingConfig.CurrentSamplingInterval.TimeUnitsToMicroseconds();
        calculator.SetPreTrigger(50f);
        float delayed = model.TriggerConfig.CurrentPreTrigger;
        Assert.InRange(delayed, 39f, 41f);
        // Two round trips through Spectrum, so a value that drifted on each re-attach would show.
        for (int i = 0; i < 2; i++)
        {
            window.SetWindowType(Velbebex.GarraRio.Gui.CaptureWindowType.Spectrum);
            window.SetWindowType(Velbebex.GarraRio.Gui.CaptureWindowType.Scope);
        }
        Assert.Equal(delayed, model.TriggerConfig.CurrentPreTrigger, 3);
        controller.TriggerConfig.TimeDelayEnabled = false;
        // With the delay off, the same 50 % reaches the device unchanged.
        calculator.SetPreTrigger(50f);
        Assert.Equal(50f, model.TriggerConfig.CurrentPreTrigger, 3);
    }

    /// <summary>
    /// The unit's delay counts forward only: a delay of minus 100 samples takes 100 more samples
    /// before the event, so the demo's rising zero crossing of channel B lies 100 samples after
    /// the trigger point (the capture's middle), and there the sine is still far below zero.
    /// </summary>
    [Fact]
    public void ANegativeDelayPutsTheCrossingThatFarAfterTheTriggerPoint()
    {
        IDeviceModel model = OpenDemo();
        TriggerController controller = AttachedController(model);
        TriggerAdapterBase adapter = controller.GetTriggerAdapter();
        adapter.SetSources(new[] { 1 });
        adapter.DirectionAdapter.SetDirection(TriggerThresholdDirection.Rising);
        adapter.SourceSyncAdapters[0].SetUpperThreshold(0f);
        controller.TriggerConfig.PreTrigger = 50f;
        controller.TriggerConfig.TimeDelayEnabled = true;
        controller.TriggerConfig.Mode = TriggerMode.Repeat;
        // The delay is minus 100 sampling intervals in µs, a whole number of samples at the
        // current timebase.
        controller.GetPreTriggerCalculator().TimeDelay = -100 * model.SamplingConfig.CurrentSamplingInterval.TimeUnitsToMicroseconds();
        float[] volts = CaptureVolts(model, 1);
        // A 50 % pre-trigger makes the middle sample the trigger point, and the rising zero
        // crossing must come 100 samples after it.
        int trigger = volts.Length / 2;
        Assert.InRange(volts[trigger + 100], -0.05f, 0.05f);
        Assert.True(volts[trigger + 105] > volts[trigger + 100]);
        Assert.True(volts[trigger] < -0.5f, "at the trigger point: " + volts[trigger]);
    }

    /// <summary>
    /// The demo's channel B crosses zero every 500 µs: a 200 µs dropout fires well between two
    /// crossings, not at the next one.
    /// </summary>
    [Fact]
    public void ADropoutFiresTheSetTimeAfterTheLastEdge()
    {
        IDeviceModel model = OpenDemo();
        TriggerController controller = AttachedController(model);
        controller.TriggerConfig.Mode = TriggerMode.Repeat;
        controller.SetAdvancedType(AdvancedTriggerType.LevelDropout);
        controller.GetTriggerAdapter().SetSources(new[] { 1 });
        // The first sample must lie more than 0.5 V from zero, which rules out a trigger at one of
        // B's crossings.
        controller.GetPreTriggerCalculator().SetLowerTime(200f);
        Assert.True(Math.Abs(CaptureVolts(model, 1)[0]) > 0.5f);
    }
}
