using System;
using System.Drawing;
using System.Threading;
using Velbebex.Common.Dal;
using Xunit;

public class ToolsTests
{
    [Fact]
    public void MathsChannelAddedToTheWindowComputesItsFormulaOverItsChannels()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        IDeviceModel model = manager.SelectDevice(null, false, false, null).Open().CreateModel(false);
        model.ChannelConfig(0).Enabled = true;
        ChannelRepository repository = new ChannelRepository(model, new[] { Color.Blue, Color.Red });
        int changes = 0;
        repository.Changed += delegate { changes++; };

        ChannelNode maths = repository.Add(new MathsFormula("{A}*2", Color.Green, "Double", null, null));
        Assert.Contains(maths, repository.lsr());
        Assert.Equal(maths, repository.a(maths.a()));

        model.BeginCapture(null).AsyncWaitHandle.WaitOne(5000);
        DataBuffer data = null;
        ManualResetEvent done = new ManualResetEvent(false);
        DataRequest request = new DataRequest(0, (uint)model.SamplingConfig.CurrentNumSamples, 1, DataRequestType.Block);
        model.Device.RequestData(new ObservableFlag(), model, delegate(DataBuffer d) { data = d; done.Set(); }, request, 0);
        Assert.True(done.WaitOne(5000));
        CaptureData capture = CaptureData.FromBuffer(data, request);
        CaptureSignature signature = new CaptureSignature(capture, null, null, null, capture.CaptureTime);
        float[] a = ((ChannelResult)repository.a(0).a(signature)).GetValues();
        float[] doubled = ((ChannelResult)maths.a(signature)).GetValues();
        Assert.Equal(a.Length, doubled.Length);
        Assert.Equal(a[a.Length / 2] * 2, doubled[a.Length / 2], 4);

        repository.Remove(maths);
        Assert.DoesNotContain(maths, repository.lsr());
        Assert.Equal(2, changes);
    }

    [Fact]
    public void SlowSamplingTransitionPickedOnThePageIsStoredOnApply()
    {
        SlowSamplingView view = new SlowSamplingView(StateNotifier.Default);
        try
        {
            SlowSamplingController controller = (SlowSamplingController)view.Controller;
            controller.SetSlowSamplingTransition(3);
            Assert.True(controller.HasChanged);
            controller.Apply();
            Assert.Equal(3, StateNotifier.Default.a());
            controller.Reset();
            Assert.Equal(0, StateNotifier.Default.a());
        }
        finally
        {
            StateNotifier.Default.Clear();
        }
    }
}
