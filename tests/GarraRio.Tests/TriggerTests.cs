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
        Assert.Equal(DeviceSeries.Demo, connection.DeviceId.Series);
        return connection.Open().CreateModel(false);
    }

    private static TriggerController AttachedController(IDeviceModel model)
    {
        TriggerController controller = new TriggerController(model, null, null);
        controller.AttachToDeviceModel();
        return controller;
    }

    private static float[] CaptureVolts(IDeviceModel model, int channel)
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
        SignalGenerator generator = (SignalGenerator)model.Device.SiggenController(0);
        generator.Enabled = true;
        generator.Frequency = 1000f;
        generator.AmplitudeVolts = 1f;
        TriggerController controller = AttachedController(model);
        TriggerAdapterBase adapter = controller.GetTriggerAdapter();
        adapter.SetSources(new[] { 1 });
        adapter.SetSources(new[] { 0 });
        adapter.DirectionAdapter.SetDirection(direction);
        adapter.SourceSyncAdapters[0].SetUpperThreshold(0.5f);
        controller.TriggerConfig.Mode = TriggerMode.Repeat;

        Assert.Equal(0, controller.TriggerConfig.CurrentSource.Channel);
        Assert.Equal(direction, controller.TriggerConfig.GetTriggerProperties(0).ThresholdDirection);
        Assert.Equal(0.5f, controller.TriggerConfig.GetTriggerProperties(0).LevelVolts);
        float[] volts = CaptureVolts(model, 0);
        Assert.InRange(volts[0], 0.45f, 0.55f);
        Assert.Equal(direction == TriggerThresholdDirection.Rising, volts[5] > volts[0]);
    }

    [Fact]
    public void TheDemoUnitOffersOnlyTheEdgeTypesAndRefusesTheOthers()
    {
        TriggerController controller = AttachedController(OpenDemo());
        Assert.Equal(new List<AdvancedTriggerType> { AdvancedTriggerType.NonAdvancedEdge, AdvancedTriggerType.Edge }, new List<AdvancedTriggerType>(controller.GetAvailableTypes()));
        controller.SetAdvancedType(AdvancedTriggerType.PulseWidth);
        Assert.Equal(AdvancedTriggerType.NonAdvancedEdge, controller.GetAdvancedType());
        controller.SetAdvancedType(AdvancedTriggerType.Edge);
        Assert.Equal(AdvancedTriggerType.Edge, controller.GetAdvancedType());
    }

    [Fact]
    public void LogicPatternStartsOnTheFirstSourceAndASinglePinBecomesTheTriggerSource()
    {
        IDeviceModel model = OpenDemo();
        TriggerAdapterBase logic = TriggerAdapterFactory.Create(AdvancedTriggerType.Logic, model, true);
        logic.AttachToDeviceModel();
        Assert.Equal(new[] { 0 }, new List<int>(logic.SourcesInUse));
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
        float collectionUs = model.SamplingConfig.CalculateCollectionTime().Value * 1e6f;
        calculator.TimeDelay = -collectionUs;
        Assert.Equal(-0.25f * collectionUs, calculator.TimeDelay, 3);
        calculator.TimeDelay = 10f;
        Assert.Equal(10f, calculator.TimeDelay);
    }
}
