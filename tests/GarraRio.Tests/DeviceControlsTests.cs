/*
 * Tests device controls end to end. Each test picks a unit through DeviceSelectionManager: it
 * enumerates, selects, opens and creates a model. It then changes a setting through the model or a
 * UI control and checks the result on the unit, through NativeLoggerDriver or NativeScopeDriver,
 * or in captured samples. Tests that choose a unit by setting GARRARIO_SCOPE clear it again in
 * finally, and the shared collection keeps them from running at the same time as other tests that
 * read the variable. The demo unit comes from enumerating DeviceSeries.None with the last argument
 * true, as OpenDemo does.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Velbebex.Common.DalDefinitions;
using ScopeDriver;
using Velbebex.Common.Dal;
using Velbebex.Common.Dal.Settings;
using Velbebex.Common.Power;
using Xunit;

[Collection("GARRARIO_SCOPE")]
public class DeviceControlsTests
{
    [Fact]
    public void DigitalOutputAndPwmSetOnTheModelReachTheStandInUnit()
    {
        // Must be set before EnumerateDevices, whose series argument matches the first part of the
        // value.
        Environment.SetEnvironmentVariable("GARRARIO_SCOPE", "DrDaq/DrDaq");
        try
        {
            DeviceSelectionManager manager = new DeviceSelectionManager();
            manager.EnumerateDevices(DeviceSeries.DrDaq, null, new DeviceSeries[0], false);
            DeviceConnection connection = manager.SelectDevice(null, false, false, null);
            IDeviceModel model = connection.Open().CreateModel(false);
            // The indexing below relies on the DrDaq model exposing exactly four digital lines.
            Assert.Equal(4, model.DigitalIoConfigs.Count);
            model.DigitalIoConfigs[2].OutputValue = 1;
            model.DigitalIoConfigs[0].Direction = DigitalIoDirection.Pwm;
            model.DigitalIoConfigs[0].PwmDutyCycle = 30;
            model.DigitalIoConfigs[3].Direction = DigitalIoDirection.Pwm;
            int[] outputs;
            int led;
            // The outputs are looked up by serial number rather than by handle; the second out
            // value is the LED setting, unused here.
            NativeLoggerDriver.ReadOutputs(connection.DeviceId.SerialNumber, out outputs, out led);
            Assert.Equal(new[] { 30, 0, 100, 0 }, outputs);
            Assert.Equal(DigitalIoDirection.Out, model.DigitalIoConfigs[3].Direction);
        }
        finally
        {
            // Cleared in finally so that a failed assertion does not leave the variable set for
            // later tests.
            Environment.SetEnvironmentVariable("GARRARIO_SCOPE", null);
        }
    }

    [Fact]
    public void DigitalIoPanelOnOffAndLedPopupReachTheStandInUnit()
    {
        Environment.SetEnvironmentVariable("GARRARIO_SCOPE", "DrDaq/DrDaq");
        try
        {
            DeviceSelectionManager manager = new DeviceSelectionManager();
            manager.EnumerateDevices(DeviceSeries.DrDaq, null, new DeviceSeries[0], false);
            DeviceConnection connection = manager.SelectDevice(null, false, false, null);
            IDeviceModel model = connection.Open().CreateModel(false);
            DigitalIoPanel panel = new DigitalIoPanel(model.DigitalIoConfigs[2]);
            ((SectionDivider)panel.Controls[2]).OnOffButton.Checked = true;
            RgbLedBinding led = new RgbLedBinding((LedConfig)model.LedConfig, "LED");
            // Blue 0,0,255 is expected back packed as 0x0000FF; the colour is set before the LED
            // is enabled.
            led.ControlColour(System.Drawing.Color.FromArgb(0, 0, 255));
            led.EnabledState(true);
            int[] outputs;
            int colour;
            NativeLoggerDriver.ReadOutputs(connection.DeviceId.SerialNumber, out outputs, out colour);
            Assert.Equal(100, outputs[2]);
            Assert.Equal(0x0000FF, colour);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GARRARIO_SCOPE", null);
        }
    }

    [Fact]
    public void ProbeLightFollowsThePreferenceOfThePowerSource()
    {
        Environment.SetEnvironmentVariable("GARRARIO_SCOPE", "PS4000/PS4224");
        try
        {
            DeviceSelectionManager manager = new DeviceSelectionManager();
            manager.EnumerateDevices(DeviceSeries.PS4000, null, new DeviceSeries[0], false);
            DeviceConnection connection = manager.SelectDevice(null, false, false, null);
            IDeviceModel model = connection.Open().CreateModel(false);
            ProbeLightManager lights = new ProbeLightManager();
            // The preferences are derived from the current power source, so the test behaves the
            // same on mains or on battery.
            bool onMains = PowerModeMonitor.Instance.CurrentMode == PowerMode.Mains;
            // To start, the light is allowed only for the source not in use, so it must be off.
            lights.SetMainsLight(!onMains);
            lights.SetBatteryLight(onMains);
            // Adding the model's interaction config applies the preferences already set, and the
            // light is checked right away with no wait.
            lights.Add(model.InteractionConfig);
            Assert.False(NativeScopeDriver.ProbeLight(((DeviceHandle)connection.Handle).Id));
            // Swapping both preferences allows the light for the source in use, so it should come
            // on, which is polled below.
            lights.SetMainsLight(onMains);
            lights.SetBatteryLight(!onMains);
            // the unit's session sends the change on its own thread; other tests' searches open units of that serial too
            Assert.True(FileTests.WaitFor(() => NativeScopeDriver.ProbeLight(((DeviceHandle)connection.Handle).Id)));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GARRARIO_SCOPE", null);
        }
    }

    [Fact]
    public void CustomProbeScaledInTheWizardScalesAChannelAndSurvivesSaveAndLoad()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        // The demo unit is used here; only its channel 0 config is kept.
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        IChannelConfig channel = manager.SelectDevice(null, false, false, null).Open().CreateModel(false).ChannelConfig(0);
        string path = System.IO.Path.GetTempFileName();
        try
        {
            WizardSequencer sequencer = new WizardSequencer(new CustomProbesWizard(), null, DeviceVariant.Demo);
            ProbeSetting probe = sequencer.a();
            probe.SetLocalizedName("Clamp");
            // The table maps -10 to -100 and 10 to 300, a straight line with gain 20 and offset
            // 100.
            sequencer.SetCurrentLookUpTable(new ScalingTable(new decimal[] { -10, 10 }, new decimal[] { -100, 300 }, 0, 0));
            probe.SetScaling(sequencer.CurrentLookUpTable(), true);
            // ScaleRanges derives a scaled range for each input range from the table just applied
            // to the probe.
            sequencer.ScaleRanges();
            ProbeRegistry.Instance.LibraryProbes.Add(probe);
            // Saving and then loading through the shared registry replaces the library with new
            // instances, which NotSame confirms.
            ProbeRegistry.Instance.SaveLibrary(path);
            ProbeRegistry.Instance.LoadLibrary(path);
            ProbeSetting loaded = ProbeRegistry.Instance.LibraryProbes[0];
            Assert.NotSame(probe, loaded);
            Assert.Equal("Clamp", loaded.GetLocalizedName());
            channel.Probe = loaded;
            // This is the ±1 V input range. Through the table, -1 maps to -20+100 = 80, 1 maps to
            // 120, and 0.5 maps to 10+100 = 110.
            ProbeRangeInfo range = Array.Find(channel.ProbeRangeChoices, r => r.InputRange.Max.Value == 1f);
            Assert.Equal(80f, range.ScaledRange.Min.Value, 3);
            Assert.Equal(120f, range.ScaledRange.Max.Value, 3);
            Assert.Equal(110f, channel.Probe.ScalingForCurrentLegacySetting.Scale(0.5f), 3);
            Assert.Equal(probe.Translation.Count, loaded.Translation.Count);
        }
        finally
        {
            // The registry is a shared instance, so its library is emptied even when an assertion
            // fails.
            ProbeRegistry.Instance.LibraryProbes.Clear();
            System.IO.File.Delete(path);
        }
    }

    [Fact]
    public void AProbeFileCutShortImportsNoProbes()
    {
        string path = System.IO.Path.GetTempFileName();
        // The XML stops inside an attribute value, with no closing tags.
        System.IO.File.WriteAllText(path, "<probes><probe name=\"Clamp\" factor=\"1");
        try
        {
            // A file that fails to parse yields an empty collection rather than a partial list or
            // an exception.
            Assert.Empty(ProbeRegistry.LoadProbes(path));
        }
        finally
        {
            System.IO.File.Delete(path);
        }
    }

    /// <summary>
    /// Runs one capture, waiting up to 5 s, then asks for CurrentNumSamples samples from index 0 as
    /// a single block. It waits up to 5 s for the callback and counts the sign changes in channel
    /// 0's raw counts. The callback sets data before signalling, so data is filled once done fires.
    /// </summary>
    private static int Crossings(IDeviceModel model)
    {
        model.BeginCapture(null).AsyncWaitHandle.WaitOne(5000);
        DataBuffer data = null;
        ManualResetEvent done = new ManualResetEvent(false);
        int n = model.SamplingConfig.CurrentNumSamples;
        model.Device.RequestData(new ObservableFlag(), model, delegate(DataBuffer d) { data = d; done.Set(); }, new DataRequest(0, (uint)n, 1, DataRequestType.Block), 0);
        Assert.True(done.WaitOne(5000));
        short[] counts = data.Channel(0);
        int crossings = 0;
        for (int i = 1; i < counts.Length; i++)
        {
            // A crossing is counted when neighbouring samples lie on opposite sides of zero; a
            // sample of exactly zero counts as non-negative.
            if ((counts[i - 1] < 0) != (counts[i] < 0))
            {
                crossings++;
            }
        }
        return crossings;
    }

    [Fact]
    public void ASiggenFrequencySetThroughTheControllerChangesTheDemoSignal()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        IDeviceModel model = manager.SelectDevice(null, false, false, null).Open().CreateModel(false);
        ((TriggerConfiguration)model.TriggerConfig).Mode = TriggerMode.Auto;
        SiggenHost siggen = new SiggenHost(model, 0);
        siggen.SetSiggenOn(true);
        siggen.SwitchToWaveType(WaveType.Square);
        siggen.SetFrequency(1000f);
        // Each Crossings call makes a fresh capture at the generator frequency current at that
        // moment.
        int slow = Crossings(model);
        siggen.SetFrequency(3000f);
        int fast = Crossings(model);
        Assert.True(slow > 0);
        // Tripling the frequency of a square wave should triple its crossings; ±2 allows for edges
        // cut off at either end of the capture.
        Assert.InRange(fast, 3 * slow - 2, 3 * slow + 2);
    }

    private static System.Collections.Generic.IEnumerable<Control> All(Control control)
    {
        // Walks the tree depth first, listing each control before its descendants, so the order
        // follows the layout of the control tree.
        return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
    }

    [Fact]
    public void TheDigitalIoButtonShowsAnOnOffButtonPerOutputLineThatReachesTheStandInUnit()
    {
        Environment.SetEnvironmentVariable("GARRARIO_SCOPE", "DrDaq/DrDaq");
        try
        {
            DeviceSelectionManager manager = new DeviceSelectionManager();
            manager.EnumerateDevices(DeviceSeries.DrDaq, null, new DeviceSeries[0], false);
            DeviceConnection connection = manager.SelectDevice(null, false, false, null);
            IDeviceModel model = connection.Open().CreateModel(false);
            // The popup's button is placed in a ToolStrip on a shown form so that ShowDropDown can
            // build and display the drop-down.
            ToolStripDropDownButton button = (ToolStripDropDownButton)new DigitalIoPopupView(model, "Digital I/O").Button;
            using (Form form = new Form())
            {
                form.Controls.Add(new ToolStrip(button));
                form.Show();
                button.ShowDropDown();
                OnOffButton line2 = All(((ToolStripControlHost)button.DropDown.Items[0]).Control).OfType<OnOffButton>().ElementAt(2);
                Assert.True(line2.Parent.Visible);
                // The button is checked while the form is shown; the outputs are read only after
                // the form is disposed.
                line2.Checked = true;
            }
            int[] outputs;
            int led;
            NativeLoggerDriver.ReadOutputs(connection.DeviceId.SerialNumber, out outputs, out led);
            Assert.Equal(100, outputs[2]);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GARRARIO_SCOPE", null);
        }
    }

    /// <summary>
    /// Gives a fresh demo model on each call, selected the same way as the inline copies above.
    /// </summary>
    private static IDeviceModel OpenDemo()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        return manager.SelectDevice(null, false, false, null).Open().CreateModel(false);
    }

    /// <summary>
    /// The demo's channel B carries 1 V: at ±2 V on the unit and through a x10 probe it reads 10.
    /// </summary>
    [Fact]
    public void ARangeAndAProbePickedOnTheChannelToolbarReachTheUnitAndScaleTheChannel()
    {
        IDeviceModel model = OpenDemo();
        // The tools bind to this window's model, and the window is disposed in finally.
        CaptureWindow document = new CaptureWindow(model, Velbebex.GarraRio.Gui.CaptureWindowType.Scope, null, new InterfaceManager(null), null, new CaptureTests.NoProgress());
        try
        {
            using (ToolStrip strip = new ToolStrip())
            {
                // SetModel fills the strip with per-channel items, and the item indexes below
                // depend on that order.
                new ChannelTools(strip).SetModel(document);
                // B's on/off, range, coupling and probe follow A's four (the demo offers no bandwidth limit).
                ToolStripComboBox range = (ToolStripComboBox)strip.Items[5], probe = (ToolStripComboBox)strip.Items[7];
                range.SelectedIndex = range.Items.IndexOf("±2 V");
                probe.SelectedIndex = probe.Items.IndexOf("x10");
            }
            // ±2 V through a x10 probe scales to ±20.
            Assert.Equal(20f, model.ChannelConfig(1).ProbeRange.ScaledRange.Max.Value);
            // The 9.9 to 10.1 bound allows for small differences around the expected reading of
            // 10.
            Assert.InRange(CaptureTests.CaptureDataOf(model).GetChannel(1).Max(), 9.9f, 10.1f);
        }
        finally
        {
            document.Dispose();
        }
    }

    /// <summary>
    /// The count picked after the timebase keeps the timebase; the demo's 1 kHz crosses zero twice a millisecond.
    /// </summary>
    [Fact]
    public void ATimebasePickedOnTheToolbarGivesACaptureOfThatLength()
    {
        IDeviceModel model = OpenDemo();
        CaptureWindow document = new CaptureWindow(model, Velbebex.GarraRio.Gui.CaptureWindowType.Scope, null, new InterfaceManager(null), null, new CaptureTests.NoProgress());
        try
        {
            using (ToolStrip strip = new ToolStrip())
            {
                CaptureSetupTools tools = new CaptureSetupTools(strip);
                tools.SetModel(document);
                tools.Timebase.SelectedIndex = tools.Timebase.Items.IndexOf("20 ms");
                tools.Samples.SelectedIndex = tools.Samples.Items.IndexOf("2000");
            }
            float[] b = CaptureTests.CaptureDataOf(model).GetChannel(1);
            Assert.Equal(2000, b.Length);
            // The collection time is expected to match the chosen 20 ms, with up to 1 ms of slack.
            Assert.InRange(model.SamplingConfig.CalculateCollectionTime().Value, 0.02f, 0.021f);
            int crossings = 0;
            for (int i = 1; i < b.Length; i++)
            {
                if ((b[i - 1] < 0) != (b[i] < 0))
                    crossings++;
            }
            // At 1 kHz there are two crossings per ms, so 20 ms gives about 40; 39 to 42 allows
            // for where the capture starts in the cycle.
            Assert.InRange(crossings, 39, 42);
        }
        finally
        {
            document.Dispose();
        }
    }
}
