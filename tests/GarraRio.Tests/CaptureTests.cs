using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using Velbebex.Common.Dal;
using Xunit;

public class CaptureTests
{
    [Fact]
    public void ConnectDialogListsTheDemoUnitAndRecordsThePickBySerial()
    {
        DeviceSelectionRecord record = new DeviceSelectionRecord();
        using (ConnectDeviceDialog dialog = new ConnectDeviceDialog(record))
        {
            ((System.Windows.Forms.CheckBox)Field(dialog, "checkBoxDontConnectOnStart")).Checked = true;
            Invoke(dialog, "DetectDevices");
            System.Windows.Forms.ComboBox serials = (System.Windows.Forms.ComboBox)Field(dialog, "velbebexComboBoxSerialNumber");
            DeviceHandle2 demo = null;
            foreach (DeviceHandle2 device in DeviceManager.Instance.Finder.Devices)
            {
                if (device.Identity.Series == DeviceSeries.Demo)
                {
                    demo = device;
                }
            }
            Assert.NotNull(demo);
            serials.SelectedItem = demo.Identity.SerialNumber;
            Invoke(dialog, "OkButtonClick");
            Assert.Same(demo, record.GetSelectedDevice());
        }
    }

    [Fact]
    public void ACaptureGivesEachChannelThatIsOnTheDemoSignalAndOneTurnedOffIsAbsentFromTheNext()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        IDeviceModel model = manager.SelectDevice(null, false, false, null).Open().CreateModel(false);
        model.ChannelConfig(1).Enabled = true;
        ChannelSource channelB = new ChannelRepository(model, new[] { Color.Blue, Color.Red }).a(1);

        ChannelResult result = (ChannelResult)channelB.a(Capture(model));
        Assert.Equal(1000, result.GetValues().Length);
        // The demo unit's channel B is a 1 V sine of 1 kHz, its phase set by the time of capture.
        float[] volts = result.GetValues();
        double step = 2 * Math.PI * 1000 * model.SamplingConfig.CurrentSamplingInterval.TimeUnitsToMicroseconds() * 1e-6;
        double ss = 0, cc = 0, sc = 0, vs = 0, vc = 0;
        for (int i = 0; i < volts.Length; i++)
        {
            double sin = Math.Sin(step * i), cos = Math.Cos(step * i);
            ss += sin * sin; cc += cos * cos; sc += sin * cos; vs += volts[i] * sin; vc += volts[i] * cos;
        }
        double a = (vs * cc - vc * sc) / (ss * cc - sc * sc), c = (vc * ss - vs * sc) / (ss * cc - sc * sc);
        Assert.InRange(Math.Sqrt(a * a + c * c), 0.98, 1.02);
        for (int i = 0; i < volts.Length; i++)
        {
            Assert.InRange(volts[i] - a * Math.Sin(step * i) - c * Math.Cos(step * i), -0.02, 0.02);
        }

        model.ChannelConfig(1).Enabled = false;
        Assert.False(channelB.IsEnabled);
        Assert.Null(channelB.a(Capture(model)));
    }

    [Fact]
    public void RepeatCapturesFillTheCircularBufferAndWrapAndTheNavigatorStepsThroughTheNewest()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        IDeviceModel model = manager.SelectDevice(null, false, false, null).Open().CreateModel(false);
        CaptureWindow2 window = new CaptureWindow2(model, Velbebex.GarraRio.Gui.CaptureWindowType.Scope);
        window.AttachComponents();
        DataPool pool = new DataPool();
        CircularBuffer buffer = new CircularBuffer(window, null, pool, 4);
        uint[] ids = new uint[6];
        for (int i = 0; i < ids.Length; i++)
        {
            BufferElement element = new DataCacheAdapter(window.CloneReadOnly(), pool, null, CaptureDataOf(model));
            ids[i] = element.GetId();
            buffer.AddElement(element);
            Assert.Equal(ids[i], buffer.CurrentElement.GetId());
        }
        // A full ring keeps its write slot free, so the newest three of four slots are shown.
        Assert.Equal(3, buffer.NumElements);
        buffer.Seek(BufferPosition.First);
        Assert.Equal(ids[3], buffer.CurrentElement.GetId());
        buffer.Seek(BufferPosition.Next);
        Assert.Equal(ids[4], buffer.CurrentElement.GetId());
        buffer.Seek(BufferPosition.Last);
        Assert.Equal(ids[5], buffer.CurrentElement.GetId());
        buffer.Seek(BufferPosition.Previous);
        Assert.Equal(ids[4], buffer.CurrentElement.GetId());
    }

    private static CaptureSignature Capture(IDeviceModel model)
    {
        CaptureData capture = CaptureDataOf(model);
        return new CaptureSignature(capture, null, null, null, capture.CaptureTime);
    }

    private static CaptureData CaptureDataOf(IDeviceModel model)
    {
        model.BeginCapture(null).AsyncWaitHandle.WaitOne(5000);
        DataBuffer data = null;
        ManualResetEvent done = new ManualResetEvent(false);
        DataRequest request = new DataRequest(0, (uint)model.SamplingConfig.CurrentNumSamples, 1, DataRequestType.Block);
        model.Device.RequestData(new ObservableFlag(), model, delegate(DataBuffer d) { data = d; done.Set(); }, request, 0);
        Assert.True(done.WaitOne(5000));
        return CaptureData.FromBuffer(data, request);
    }

    private static object Field(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
    }

    private static void Invoke(object target, string method)
    {
        target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, null);
    }
}
