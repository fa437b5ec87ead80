/*
 * Exercises the capture chain against the demo unit. It covers device search and selection, a
 * block capture and its conversion to volts, the run loop filling a circular buffer, a
 * single-trigger run, and start/stop and zoom on the main window. The class shares the
 * GARRARIO_SCOPE xunit collection with the other device test classes, so none of them runs in
 * parallel with it while one changes that environment variable. DemoWindow, Monitor and
 * CaptureDataOf assemble the objects a running window would use. Field and Invoke reach private
 * members by name, so renaming such a member breaks these tests only at run time.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using Velbebex.Common.Dal;
using Xunit;

[Collection("GARRARIO_SCOPE")]
public class CaptureTests
{
    /// <summary>
    /// The connect-device button's path: the dialog's own search finds the stand-in unit and the demo,
    /// and the unit picked (not the search's first) is the one SelectDevice opens.
    /// </summary>
    [Fact]
    public void ThePickersChoiceAmongTheStandInAndTheDemoIsTheUnitThatOpens()
    {
        // Naming a unit in this variable makes the search report a PS4000 unit besides the demo.
        // It is cleared in finally so later tests see the plain search.
        Environment.SetEnvironmentVariable("GARRARIO_SCOPE", "PS4000/PS4224");
        try
        {
            Picker picker = new Picker();
            DeviceConnection connection = DeviceManager.Instance.SelectDevice(picker, true, false, null);
            // The PS4000 unit is offered first. Finding the demo in the connection therefore
            // proves the connection follows the pick, not the first result.
            Assert.Equal(new[] { DeviceSeries.PS4000, DeviceSeries.Demo }, picker.Offered.ToArray());
            Assert.Equal(DeviceSeries.Demo, connection.DeviceId.Series);
            Assert.Same(picker.Picked, connection.Handle);
            // Releases the unit held by the shared DeviceManager singleton, so other tests can
            // open one again.
            DeviceManager.Instance.Disconnect();
        }
        finally
        {
            Environment.SetEnvironmentVariable("GARRARIO_SCOPE", null);
        }
    }

    /// <summary> Drives the connect dialog as a user would: Connect, pick the demo, OK </summary>
    private sealed class Picker : IDeviceEnumerationDialog
    {
        /// <summary>
        /// Series of every device the finder lists, in its order; the test compares this list to
        /// the expected order.
        /// </summary>
        public readonly System.Collections.Generic.List<DeviceSeries> Offered = new System.Collections.Generic.List<DeviceSeries>();
        public DeviceHandle2 Picked;

        public System.Windows.Forms.DialogResult ShowDeviceEnumerationDialog(SeriesManager finder)
        {
            using (ConnectDeviceDialog dialog = new ConnectDeviceDialog(new DeviceSelectionRecord()))
            {
                ((System.Windows.Forms.CheckBox)Field(dialog, "checkBoxDontConnectOnStart")).Checked = true;
                // DetectDevices and OkButtonClick are private handlers. Invoking them runs the
                // dialog's own search and OK path without showing the dialog.
                Invoke(dialog, "DetectDevices");
                System.Windows.Forms.ComboBox serials = (System.Windows.Forms.ComboBox)Field(dialog, "velbebexComboBoxSerialNumber");
                foreach (DeviceHandle2 device in finder.Devices)
                {
                    Offered.Add(device.Identity.Series);
                    if (device.Identity.Series == DeviceSeries.Demo)
                        Picked = device;
                }
                // One serial-number entry per listed device shows that the dialog's search and the
                // finder agree.
                Assert.Equal(Offered.Count, serials.Items.Count);
                serials.SelectedItem = Picked.Identity.SerialNumber;
                Invoke(dialog, "OkButtonClick");
                // The DialogResult returned here is what SelectDevice receives from the picker.
                return dialog.ApplySelection(finder);
            }
        }
    }

    [Fact]
    public void StopThenStartOnTheMainWindowGivesNewBuffersAndLoadDefaultsComesBack()
    {
        using (DropHostForm form = FileTests.ShowMainWindow())
        {
            IDocumentWindow window = form.InterfaceManager.ActiveWindow;
            System.Windows.Forms.ToolStripButton startStop = (System.Windows.Forms.ToolStripButton)Field(form, "startStopButton");
            // Reaches the Load defaults button through two private fields: toolbarPresenter, then
            // its controls field of type ControlSet.
            System.Windows.Forms.ToolStripItem loadDefaults = ((ToolbarPresenter.ControlSet)Field(Field(form, "toolbarPresenter"), "controls"))._loadDefaultButton;
            // Waits until at least one capture has reached the buffer, so the window is known to
            // be running.
            Assert.True(FileTests.WaitFor(() => window.CircularBuffer.NumElements > 0));
            Assert.Equal("Stop", startStop.Text);

            // Load defaults stops acquisition. The button stays disabled until the next start.
            loadDefaults.PerformClick();
            Assert.False(window.Started);
            Assert.False(loadDefaults.Enabled);
            Assert.True(FileTests.WaitFor(() => startStop.Text == "Start"));
            Thread.Sleep(300);
            // Two readings 300 ms apart with the same id show that no further capture arrives once
            // stopped.
            uint last = window.CircularBuffer.CurrentElement.GetId();
            Thread.Sleep(300);
            Assert.Equal(last, window.CircularBuffer.CurrentElement.GetId());

            startStop.PerformClick();
            Assert.True(window.Started);
            Assert.Equal("Stop", startStop.Text);
            Assert.True(loadDefaults.Enabled);
            // A new id proves the restart produced fresh captures and not the old buffer shown
            // again.
            Assert.True(FileTests.WaitFor(() => window.CircularBuffer.CurrentElement.GetId() != last));

            startStop.PerformClick();
            Assert.False(window.Started);
            Assert.Equal("Start", startStop.Text);
            form.Close();
        }
    }

    [Fact]
    public void ACaptureGivesEachChannelThatIsOnTheDemoSignalAndOneTurnedOffIsAbsentFromTheNext()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        // With no series named, the search yields the demo unit, as DalTests checks.
        IDeviceModel model = manager.SelectDevice(null, false, false, null).Open().CreateModel(false);
        // Channel index 1 is turned on so the capture carries its samples.
        model.ChannelConfig(1).Enabled = true;
        ChannelSource channelB = new ChannelRepository(model, new[] { Color.Blue, Color.Red }).a(1);

        ChannelResult result = (ChannelResult)channelB.a(Capture(model));
        Assert.Equal(1000, result.GetValues().Length);
        // The demo unit's channel B is a 1 V sine of 1 kHz, its phase set by the time of capture.
        float[] volts = result.GetValues();
        // Phase advance per sample in radians: 2π × 1000 Hz × interval. At the 1.28 µs interval
        // checked below, that is about 0.00804 rad.
        double step = 2 * Math.PI * 1000 * model.SamplingConfig.CurrentSamplingInterval.TimeUnitsToMicroseconds() * 1e-6;
        // Least-squares fit of v ≈ a·sin + c·cos, so the unknown phase doesn't matter. These sums
        // are the terms of the 2×2 normal equations.
        double ss = 0, cc = 0, sc = 0, vs = 0, vc = 0;
        for (int i = 0; i < volts.Length; i++)
        {
            double sin = Math.Sin(step * i), cos = Math.Cos(step * i);
            ss += sin * sin; cc += cos * cos; sc += sin * cos; vs += volts[i] * sin; vc += volts[i] * cos;
        }
        // Cramer's rule on [ss sc; sc cc]·[a c] = [vs vc]; the shared denominator is the
        // determinant.
        double a = (vs * cc - vc * sc) / (ss * cc - sc * sc), c = (vc * ss - vs * sc) / (ss * cc - sc * sc);
        // √(a² + c²) is the fitted amplitude, which must be 1 V within 2%.
        Assert.InRange(Math.Sqrt(a * a + c * c), 0.98, 1.02);
        for (int i = 0; i < volts.Length; i++)
        {
            // Every sample must lie within 20 mV of the fit, so the shape is a sine and not just a
            // signal of the right size.
            Assert.InRange(volts[i] - a * Math.Sin(step * i) - c * Math.Cos(step * i), -0.02, 0.02);
        }

        model.ChannelConfig(1).Enabled = false;
        Assert.False(channelB.IsEnabled);
        // Once the channel is off, its source gives null for the next capture.
        Assert.Null(channelB.a(Capture(model)));
    }

    [Fact]
    public void RunFillsTheCircularBufferAndWrapsAndTheNavigatorStepsThroughTheNewest()
    {
        CaptureWindow2 window = DemoWindow();
        DataPool pool = new DataPool();
        // A ring of four slots. Six displays below force it to wrap at least once.
        CircularBuffer buffer = new CircularBuffer(window, null, pool, 4);
        System.Collections.Generic.List<uint> ids = new System.Collections.Generic.List<uint>();
        // DisplayChanged is raised on the capture thread. The lock keeps the list from being read
        // while it is being added to.
        buffer.DisplayChanged += delegate { lock (ids) { ids.Add(buffer.CurrentElement.GetId()); } };
        DevicePingMonitor monitor = Monitor(window, buffer, pool);
        monitor.Start();
        Assert.True(SpinWait.SpinUntil(delegate { lock (ids) { return ids.Count >= 6; } }, 20000));
        monitor.Stop();
        Assert.False(monitor.IsActive());
        // Lets any capture still in flight land before the ids are read.
        Thread.Sleep(300);
        uint[] shown;
        lock (ids) { shown = ids.ToArray(); }
        // Each stored buffer holds exactly the configured number of samples.
        Assert.Equal(window.a().SamplingConfig.CurrentNumSamples, buffer.CurrentElement.GetSize());
        // A full ring keeps its write slot free, so the newest three of four slots are shown.
        Assert.Equal(3, buffer.NumElements);
        // The ring keeps the last three displayed ids. With seven displays, First shows shown[4],
        // Next shows shown[5], Last shows shown[6], and Previous from Last shows shown[5] again.
        int n = shown.Length;
        buffer.Seek(BufferPosition.First);
        Assert.Equal(shown[n - 3], buffer.CurrentElement.GetId());
        buffer.Seek(BufferPosition.Next);
        Assert.Equal(shown[n - 2], buffer.CurrentElement.GetId());
        buffer.Seek(BufferPosition.Last);
        Assert.Equal(shown[n - 1], buffer.CurrentElement.GetId());
        buffer.Seek(BufferPosition.Previous);
        Assert.Equal(shown[n - 2], buffer.CurrentElement.GetId());
    }

    [Fact]
    public void ASingleTriggerRunStopsAfterOneCapture()
    {
        CaptureWindow2 window = DemoWindow();
        // In Single mode the run should end by itself after one capture.
        window.GetTriggerController().TriggerConfig.Mode = TriggerMode.Single;
        DataPool pool = new DataPool();
        CircularBuffer buffer = new CircularBuffer(window, null, pool, 4);
        DevicePingMonitor monitor = Monitor(window, buffer, pool);
        monitor.Start();
        // No Stop call is made; the monitor must go inactive on its own within 10 s.
        Assert.True(SpinWait.SpinUntil(delegate { return !monitor.IsActive(); }, 10000));
        Thread.Sleep(300);
        Assert.Equal(1, buffer.NumElements);
    }

    [Fact]
    public void TheWindowsModelHoldsTheIntervalTheUnitSamplesAt()
    {
        CaptureWindow2 window = DemoWindow();
        CaptureData captured = null;
        ManualResetEvent done = new ManualResetEvent(false);
        // captured is read only after Finished has released done.
        CaptureWorker worker = new CaptureWorker(window, delegate(CaptureData data) { captured = data; });
        worker.Finished += delegate { done.Set(); };
        worker.Go();
        Assert.True(done.WaitOne(5000));
        // The window asks for 1 µs; the demo unit samples at 1.28 µs.
        Assert.Equal(1.28e-6, captured.SampleSeconds, 12);
        // The model records the interval the unit actually used, not the 1 µs the window asked
        // for.
        Assert.Equal(captured.SampleSeconds, window.a().SamplingConfig.CurrentSamplingInterval.TimeUnitsToMicroseconds() * 1e-6, 12);
    }

    [Fact]
    public void ZoomFullFromTheViewMenuGivesTheFullSpanBackAfterAZoom()
    {
        using (DropHostForm form = FileTests.ShowMainWindow())
        {
            GraphView graph = ((GraphView2)form.InterfaceManager.ActiveWindow.CurrentViewportChild).GetData();
            ZoomController zoom = graph.CreateZoomController();
            // Zooms 4× in X and 2× in Y so ZoomFull has something to undo.
            zoom.SetXZoom(4);
            zoom.SetYZoom(2);

            // Runs the ZoomFull action through the form's private interactor, which is how the
            // View menu command reaches it. True means the action was found and run.
            Assert.True(((Interactor)Field(form, "interactor")).Do("ZoomFull"));

            Assert.Equal(1, graph.GetXTransform().Zoom(), 6);
            Assert.Equal(1, graph.GetYTransform().Zoom(), 6);
            form.InterfaceManager.q(false);
            form.Close();
        }
    }

    /// <summary>
    /// Opens the demo unit and builds a scope window on its model. AttachComponents must run before
    /// the window is used.
    /// </summary>
    private static CaptureWindow2 DemoWindow()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        IDeviceModel model = manager.SelectDevice(null, false, false, null).Open().CreateModel(false);
        CaptureWindow2 window = new CaptureWindow2(model, Velbebex.GarraRio.Gui.CaptureWindowType.Scope);
        window.AttachComponents();
        return window;
    }

    private static DevicePingMonitor Monitor(CaptureWindow2 window, CircularBuffer buffer, DataPool pool)
    {
        // Wires the buffer, pool and an auto-repeat controller with a progress display that shows
        // nothing, so no progress UI is needed.
        BufferSynchroniser synchroniser = new BufferSynchroniser(buffer, pool, null, new AutoRepeatController(pool, new NoProgress()));
        return new DevicePingMonitor(window, buffer, new DataDispatcher(buffer, synchroniser), pool, null);
    }

    /// <summary>
    /// Ignores every progress call and always reports itself hidden.
    /// </summary>
    internal class NoProgress : IProgressDisplay
    {
        public void ShowProgress(bool shown) { }
        public void SetProgress(uint done, uint total) { }
        public bool IsProgressShown() { return false; }
    }

    private static CaptureSignature Capture(IDeviceModel model)
    {
        CaptureData capture = CaptureDataOf(model);
        // Wraps one capture, stamped with the capture's own time, in the form the channel source
        // accepts.
        return new CaptureSignature(capture, null, null, null, capture.CaptureTime);
    }

    internal static CaptureData CaptureDataOf(IDeviceModel model)
    {
        // Waits up to 5 s for the capture before asking for its data.
        model.BeginCapture(null).AsyncWaitHandle.WaitOne(5000);
        DataBuffer data = null;
        ManualResetEvent done = new ManualResetEvent(false);
        // Asks for the whole block: from sample 0, the configured sample count, with a ratio of 1.
        DataRequest request = new DataRequest(0, (uint)model.SamplingConfig.CurrentNumSamples, 1, DataRequestType.Block);
        // RequestData answers through the callback, which stores the buffer and releases done.
        model.Device.RequestData(new ObservableFlag(), model, delegate(DataBuffer d) { data = d; done.Set(); }, request, 0);
        Assert.True(done.WaitOne(5000));
        return CaptureData.FromBuffer(data, request);
    }

    private static object Field(object target, string name)
    {
        // Finds private instance fields only. A wrong name makes GetField return null, and the
        // GetValue call then throws.
        return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
    }

    private static void Invoke(object target, string method)
    {
        target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, null);
    }
}
