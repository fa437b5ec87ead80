/*
 * Drives the trigger user interface and checks that each choice reaches the trigger configuration
 * or the device. It covers the pulse-width view, a logic source page, the threshold strategy and
 * drag handle, the trigger, channel and capture-setup toolbars, and the advanced-type list. Open
 * builds a model for a device series, and Window or WithTheThresholdHandle wrap it in a capture
 * window whose trigger is in Repeat. Toolbar builds the trigger toolbar for a window and returns
 * its controls, which the tests set as a user would. Captures are read through
 * TriggerTests.CaptureVolts. Sharing the GARRARIO_SCOPE collection keeps these tests from running
 * alongside the trigger tests, which matters because one test sets a process-wide environment
 * variable.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velbebex.Common.Dal;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;
using Velbebex.GarraRio.Gui;
using Xunit;

[Collection("GARRARIO_SCOPE")]
public class TriggerUiTests
{
    /// <summary>
    /// The smallest provider the UI parts accept: it only holds the capture window, and Refresh
    /// does nothing.
    /// </summary>
    private class Provider : IDeviceModelProvider
    {
        public CaptureWindow2 DeviceModelAdapters { get; set; }

        public void Refresh()
        {
        }
    }

    private static IDeviceModel Open(DeviceSeries series)
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(series, null, new DeviceSeries[0], series == DeviceSeries.None);
        return manager.SelectDevice(null, false, false, null).Open().CreateModel(false);
    }

    private static Provider Window(IDeviceModel model)
    {
        CaptureWindow2 window = new CaptureWindow2(model, CaptureWindowType.Scope);
        window.AttachComponents();
        // Every window starts with its trigger in Repeat before the test sets anything else.
        window.GetTriggerController().TriggerConfig.Mode = TriggerMode.Repeat;
        return new Provider { DeviceModelAdapters = window };
    }

    [Fact]
    public void TheStandardViewsConditionAndThresholdReachTheConfiguration()
    {
        Provider provider = Window(Open(DeviceSeries.None));
        TriggerController controller = provider.DeviceModelAdapters.GetTriggerController();
        // The controller is switched to pulse width before the view and host are built, so both
        // start on that type.
        controller.SetAdvancedType(AdvancedTriggerType.PulseWidth);
        StandardTriggerView view = new StandardTriggerView();
        IPulseWidthHost host = new IPulseWidthHost(provider, view, AdvancedTriggerType.PulseWidth);
        PulseWidthController conditions = new PulseWidthController(host, view);
        host.a(conditions);
        view.SetSmartView(host);
        // SetCondition takes an index, so InRange is looked up in the configuration's own list of
        // choices; any order of that list still maps to InRange.
        conditions.SetCondition(new List<PulseWidthQualifierType>(controller.TriggerConfig.PulseTypeChoices).IndexOf(PulseWidthQualifierType.InRange));
        // The threshold set on the host must become the main source's level in volts.
        host.Threshold1 = 0.25f;
        Assert.Equal(PulseWidthQualifierType.InRange, controller.TriggerConfig.PulseType);
        Assert.Equal(0.25f, controller.TriggerConfig.GetTriggerProperties(controller.GetTriggerAdapter().MainSource).LevelVolts);
    }

    [Fact]
    public void ADirectionPickedOnALogicSourcePageReachesThatSource()
    {
        Provider provider = Window(Open(DeviceSeries.None));
        InputChannelSettingsPanel page = new InputChannelSettingsPanel(1, provider);
        List<TriggerThresholdDirection> choices = new List<TriggerThresholdDirection>(provider.DeviceModelAdapters.GetTriggerController().TriggerConfig.GetThresholdDirectionChoices(1));
        // The direction is passed as its index in channel 1's choices, and the check reads channel
        // 1's own trigger properties.
        page.Controller.SetDirection(choices.IndexOf(TriggerThresholdDirection.Falling));
        Assert.Equal(TriggerThresholdDirection.Falling, provider.DeviceModelAdapters.a().TriggerConfig.GetTriggerProperties(1).ThresholdDirection);
    }

    /// <summary>
    /// The stand-in's sine has 500 µs half periods: a pulse longer than 450 µs qualifies only when
    /// the widths in samples match the unit's own timebase.
    /// </summary>
    [Fact]
    public void TheStandInUnitFiresAPulseWidthTriggerAtTheEndOfAQualifyingPulse()
    {
        // The variable is set before the device is opened so that the selection sees it. It is
        // cleared in finally because it belongs to the whole process.
        Environment.SetEnvironmentVariable("GARRARIO_SCOPE", "PS4000/PS4224");
        try
        {
            IDeviceModel model = Open(DeviceSeries.PS4000);
            TriggerController controller = Window(model).DeviceModelAdapters.GetTriggerController();
            controller.SetAdvancedType(AdvancedTriggerType.PulseWidth);
            controller.GetTriggerAdapter().SetSources(new[] { 1 });
            controller.TriggerConfig.PulseType = PulseWidthQualifierType.GreaterThan;
            // At 450 µs, only a full half period qualifies. The trigger comes at its falling end,
            // so sample 0 lies near zero and the signal is lower five samples later.
            controller.GetPreTriggerCalculator().SetLowerTime(450f);
            float[] volts = TriggerTests.CaptureVolts(model, 1);
            Assert.InRange(volts[0], -0.05f, 0.05f);
            Assert.True(volts[5] < volts[0]);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GARRARIO_SCOPE", null);
        }
    }

    /// <summary>
    /// A pre-trigger of 25 % puts the crossing a quarter into the capture.
    /// </summary>
    [Fact]
    public void APreTriggerPercentPutsTheCrossingThatFarIntoTheCapture()
    {
        IDeviceModel model = Open(DeviceSeries.None);
        SignalGenerator generator = (SignalGenerator)model.Device.SiggenController(0);
        generator.Enabled = true;
        generator.Frequency = 1000f;
        generator.AmplitudeVolts = 1f;
        TriggerController controller = Window(model).DeviceModelAdapters.GetTriggerController();
        controller.GetTriggerAdapter().SetSources(new[] { 0 });
        controller.GetTriggerAdapter().DirectionAdapter.SetDirection(TriggerThresholdDirection.Rising);
        controller.GetTriggerAdapter().SourceSyncAdapters[0].SetUpperThreshold(0.5f);
        // A 25 % pre-trigger puts the rising 0.5 V crossing a quarter into the capture. That
        // sample must lie within 0.05 V of the level, lower five samples before and higher five
        // samples after.
        controller.TriggerConfig.PreTrigger = 25f;
        float[] volts = TriggerTests.CaptureVolts(model, 0);
        int at = volts.Length / 4;
        Assert.InRange(volts[at], 0.45f, 0.55f);
        Assert.True(volts[at + 5] > volts[at] && volts[at - 5] < volts[at]);
    }

    [Fact]
    public void ALevelDroppedOnTheThresholdHandleBecomesTheTriggerLevel()
    {
        Provider provider = Window(Open(DeviceSeries.None));
        ThresholdStrategy strategy = new ThresholdStrategy(ThresholdStrategy.ThresholdType.Threshold);
        // The strategy reaches the window's trigger through a TriggerSettingsReader, so a level
        // applied through it becomes the main source's level.
        strategy.SetSettingsAdapter(new TriggerSettingsReader(provider.DeviceModelAdapters));
        strategy.ApplyLevel(0.4f);
        TriggerController controller = provider.DeviceModelAdapters.GetTriggerController();
        Assert.Equal(0.4f, controller.TriggerConfig.GetTriggerProperties(controller.GetTriggerAdapter().MainSource).LevelVolts);
    }

    private static TriggerController2.TriggerData Toolbar(CaptureWindow2 window, InterfaceManager documents)
    {
        ToolbarSet toolbarSet = new ToolbarSet();
        TriggerController2.TriggerData trigger = new TriggerController2.TriggerData();
        // The presenter is built for the window's documents, and the returned trigger data holds
        // the toolbar controls that the tests set.
        new TriggerPresenterBuilder().BuildPresenter(toolbarSet, trigger, documents);
        toolbarSet.a(window);
        toolbarSet.a(typeof(TriggerControl));
        toolbarSet.b();
        return trigger;
    }

    /// <summary>
    /// Runs body on the model's window with its first view at 400 by 300, the toolbar's trigger in
    /// Repeat on B, and the view's threshold handle.
    /// </summary>
    private static void WithTheThresholdHandle(IDeviceModel model, Action<CaptureWindow, TriggerController2.TriggerData, GraphView, TriggerThresholdHandle> body)
    {
        InterfaceManager documents = new InterfaceManager(null);
        using (CaptureWindowGui gui = new CaptureWindowGui())
        {
            // The document gets the gui's presenter and the shared InterfaceManager. It is listed
            // in documents before its scope view is added and its components are attached.
            CaptureWindow document = new CaptureWindow(model, CaptureWindowType.Scope, gui.Presenter, documents, null, new CaptureTests.NoProgress());
            documents.Add(document);
            document.AddViewType(Velbebex.GarraRio.ViewType.ScopeView);
            document.DeviceModelAdapters.AttachComponents();
            try
            {
                TriggerController2.TriggerData trigger = Toolbar(document.DeviceModelAdapters, documents);
                // Mode and source are set on the toolbar as a user would, giving Repeat on B.
                trigger.Mode.SelectedIndex = trigger.Mode.Items.IndexOf(TriggerMode.Repeat);
                trigger.Source.SelectedIndex = 1;
                GraphView graph = ((GraphView2)document.ViewportGrid.SelectedViewport.GetSelectedViewportChild()).GetData();
                // Sizing and laying out the graph gives it a plot area, so the handle's position
                // can be hit-tested and drawn.
                graph.SetGraphSize(new System.Drawing.Size(400, 300));
                graph.ResizeGraph();
                // The first threshold handle on the graph's surface is the one handed to body.
                body(document, trigger, graph, (TriggerThresholdHandle)graph.GetSurface().GetTypes(typeof(TriggerThresholdHandle))[0]);
            }
            finally
            {
                // The document is disposed even when body fails; the gui is disposed by the using
                // block.
                document.Dispose();
            }
        }
    }

    /// <summary>
    /// Moves the handle 30 pixels up. Screen y grows downwards, so the negative step raises the
    /// level.
    /// </summary>
    private static void DragUp(TriggerThresholdHandle handle)
    {
        handle.StartDrag(System.Drawing.Point.Empty);
        handle.MoveBy(new System.Drawing.SizeF(0, -30));
        handle.EndDrag();
    }

    /// <summary>
    /// The window's first view is built while the trigger is off; once the toolbar turns it on,
    /// the view's threshold handle is drawn at the level, and dragging it up sets a higher level
    /// that the toolbar's box shows.
    /// </summary>
    [Fact]
    public void AThresholdHandleDraggedInTheFirstViewSetsTheLevelAndTheToolbarsBox()
    {
        WithTheThresholdHandle(Open(DeviceSeries.None), (document, trigger, graph, handle) =>
        {
            System.Drawing.Rectangle plot = graph.Host.InnerArea;
            // Before any drag, the handle must be selectable at the plot's right edge at half
            // height. When drawn onto a separate 400 by 300 PlotControl, it must be painted there
            // in the thumbnail fill colour.
            Assert.True(handle.SelectableAtPoint(new System.Drawing.Point(plot.Right, plot.Top + plot.Height / 2)));
            using (PlotControl surface = new PlotControl { Size = new System.Drawing.Size(400, 300) })
            {
                graph.GetDrawingFactory().a(surface);
                Assert.Equal(graph.GetStyle().ColoursConfig.ThumbnailFillColour.ToArgb(), graph.GetDrawingFactory().d().GetPixel(plot.Right, plot.Top + plot.Height / 2).ToArgb());
            }
            DragUp(handle);
            TriggerController controller = document.DeviceModelAdapters.GetTriggerController();
            float level = controller.TriggerConfig.GetTriggerProperties(controller.GetTriggerAdapter().MainSource).LevelVolts;
            // The drag must lift the level above 0.1 V, and the toolbar's threshold box must show
            // the same value to two decimals.
            Assert.True(level > 0.1f, "level: " + level);
            Assert.Equal(level, (float)trigger.Threshold.Value, 2);
        });
    }

    /// <summary>
    /// Under B's x10 probe the toolbar reads the level as B's axis does (probe volts), and B
    /// crosses the level dropped on its handle at the trigger point.
    /// </summary>
    [Fact]
    public void AThresholdDroppedUnderATimesTenProbeTriggersAtTheLevelTheToolbarShows()
    {
        IDeviceModel model = Open(DeviceSeries.None);
        IChannelConfig b = model.ChannelConfig(1);
        // B gets built-in probe 1 and the probe range whose input maximum is 1 V.
        b.Probe = ProbeRegistry.Instance.BuiltInProbes[1];
        b.ProbeRange = Array.Find(b.ProbeRangeChoices, r => r.InputRange.Max.Value == 1f);
        WithTheThresholdHandle(model, (document, trigger, graph, handle) =>
        {
            DragUp(handle);
            // A 50 % pre-trigger makes the middle sample, checked below, the trigger point.
            document.DeviceModelAdapters.GetTriggerController().TriggerConfig.PreTrigger = 50f;
            float[] volts = TriggerTests.CaptureVolts(model, 1);
            float shown = (float)trigger.Threshold.Value;
            Assert.InRange(shown, 1f, 9f);
            // If the box shows 3 V, B's middle sample reads about 0.3 V at the input, and 10 × 0.3
            // = 3 lies within the 0.2 V tolerance.
            Assert.InRange(10f * volts[volts.Length / 2], shown - 0.2f, shown + 0.2f);
        });
    }

    /// <summary>
    /// 2 V under B's x10 probe is 0.2 V at the input, which B reads as 0.2 V once its probe is x1.
    /// </summary>
    [Fact]
    public void TheToolbarShowsTheLevelInTheNewProbesUnitsWhenTheSourcesProbeChanges()
    {
        IDeviceModel model = Open(DeviceSeries.None);
        model.ChannelConfig(1).Probe = ProbeRegistry.Instance.BuiltInProbes[1];
        WithTheThresholdHandle(model, (document, trigger, graph, handle) =>
        {
            trigger.Threshold.Value = 2m;
            using (ToolStrip strip = new ToolStrip())
            {
                new ChannelTools(strip).SetModel(document);
                // The probe box is found by its position in the strip. Choosing x1 there changes
                // B's probe, and the box must then show the same input voltage in the new units.
                ToolStripComboBox probe = (ToolStripComboBox)strip.Items[7];
                probe.SelectedIndex = probe.Items.IndexOf("x1");
            }
            Assert.Equal(0.2m, trigger.Threshold.Value);
        });
    }

    [Fact]
    public void APreTriggerSetOnTheToolbarStaysOverASampleCountChange()
    {
        WithTheThresholdHandle(Open(DeviceSeries.None), (document, trigger, graph, handle) =>
        {
            trigger.PreTrigger.Value = 50m;
            using (ToolStrip strip = new ToolStrip())
            {
                CaptureSetupTools tools = new CaptureSetupTools(strip);
                tools.SetModel(document);
                // Changing the sample count to 2000 must leave the 50 % set on the toolbar within
                // 0.1 on the device.
                tools.Samples.SelectedIndex = tools.Samples.Items.IndexOf("2000");
            }
            Assert.Equal(50f, document.DeviceModelAdapters.a().TriggerConfig.CurrentPreTrigger, 1);
        });
    }

    /// <summary>
    /// The pre-trigger now, which a detach and re-attach of the calculator (as a mode switch does)
    /// must leave as it is.
    /// </summary>
    private static float PreTriggerKeptOverAReattach(CaptureWindow document)
    {
        ITriggerConfig config = document.DeviceModelAdapters.a().TriggerConfig;
        PreTriggerCalculator calculator = document.DeviceModelAdapters.GetTriggerController().GetPreTriggerCalculator();
        float now = config.CurrentPreTrigger;
        // A detach and re-attach is what a mode switch does to the calculator, and the value must
        // be the same before and after to three decimals.
        calculator.DetachFromDeviceModel();
        calculator.AttachToDeviceModel();
        Assert.Equal(config.CurrentPreTrigger, now, 3);
        return now;
    }

    /// <summary>
    /// A delay typed, or the delay switched on or off, moves the pre-trigger at once to what a
    /// re-attach of the calculator (a mode switch) gives.
    /// </summary>
    [Fact]
    public void ADelayChangedOnTheToolbarMovesThePreTriggerAsAModeSwitchWould()
    {
        WithTheThresholdHandle(Open(DeviceSeries.None), (document, trigger, graph, handle) =>
        {
            trigger.PreTrigger.Value = 50m;
            trigger.DelaySwitch.Checked = true;
            // -250 µs with 50 % asked for lowers the pre-trigger into 30–45 %. Turning the delay
            // off returns it to exactly 50, and turning it on again lowers it into the same range.
            trigger.Delay.Value = -250m;
            Assert.InRange(PreTriggerKeptOverAReattach(document), 30f, 45f);
            trigger.DelaySwitch.Checked = false;
            Assert.Equal(50f, PreTriggerKeptOverAReattach(document), 3);
            trigger.DelaySwitch.Checked = true;
            Assert.InRange(PreTriggerKeptOverAReattach(document), 30f, 45f);
        });
    }

    /// <summary>
    /// A delay keeps its time over sample-count and timebase changes, and over ones made while it was
    /// off: the unit's samples of it follow the new interval, and the pre-trigger, in its box, is what a
    /// re-attach gives.
    /// </summary>
    [Fact]
    public void ADelayKeepsItsTimeOverSampleCountAndTimebaseChanges()
    {
        WithTheThresholdHandle(Open(DeviceSeries.None), (document, trigger, graph, handle) =>
        {
            IDeviceModel model = document.DeviceModelAdapters.a();
            Action check = () =>
            {
                // The delay is held in samples, so samples times the interval in µs must stay at
                // -250. At a 2 µs interval that is -125 samples; at 1 µs it is -250.
                Assert.Equal(-250f, ((TriggerConfiguration)model.TriggerConfig).TriggerDelay * model.SamplingConfig.CurrentSamplingInterval.TimeUnitsToMicroseconds(), 1);
                Assert.Equal(PreTriggerKeptOverAReattach(document), (float)trigger.PreTrigger.Value, 1);
            };
            trigger.PreTrigger.Value = 50m;
            trigger.DelaySwitch.Checked = true;
            trigger.Delay.Value = -250m;
            using (ToolStrip strip = new ToolStrip())
            {
                CaptureSetupTools tools = new CaptureSetupTools(strip);
                tools.SetModel(document);
                tools.Samples.SelectedIndex = tools.Samples.Items.IndexOf("2000");
                check();
                tools.Samples.SelectedIndex = tools.Samples.Items.IndexOf("1000");
                check();
                // Moves to the next timebase in the list, which changes the interval the delay's
                // samples are counted in.
                tools.Timebase.SelectedIndex++;
                check();
                // The sample count changes while the delay is off, and once the delay is back on
                // it must still come to -250 µs.
                trigger.DelaySwitch.Checked = false;
                tools.Samples.SelectedIndex = tools.Samples.Items.IndexOf("2000");
                trigger.DelaySwitch.Checked = true;
                check();
            }
        });
    }

    [Fact]
    public void ASourcePickedOnTheToolbarOfAStartedCaptureWindowReachesTheDevice()
    {
        IDeviceModel model = Open(DeviceSeries.None);
        InterfaceManager documents = new InterfaceManager(null);
        CaptureWindow document = new CaptureWindow(model, CaptureWindowType.Scope, null, documents, null, new CaptureTests.NoProgress());
        documents.Add(document);
        // The window is started before its toolbar is built, so the source choice must reach the
        // device of a running capture.
        document.Start();
        try
        {
            TriggerController2.TriggerData trigger = Toolbar(document.DeviceModelAdapters, documents);
            trigger.Mode.SelectedIndex = trigger.Mode.Items.IndexOf(TriggerMode.Repeat);
            trigger.Source.SelectedIndex = 1;
            Assert.Equal(1, model.TriggerConfig.CurrentSource.Channel);
        }
        finally
        {
            document.Dispose();
        }
    }

    [Fact]
    public void TheToolbarShowsATriggerWithoutADirectionWithItsDirectionOff()
    {
        CaptureWindow2 window = Window(Open(DeviceSeries.None)).DeviceModelAdapters;
        // A level dropout has no direction, so a toolbar built afterwards must show its direction
        // control disabled.
        window.GetTriggerController().SetAdvancedType(AdvancedTriggerType.LevelDropout);
        TriggerController2.TriggerData trigger = Toolbar(window, new InterfaceManager(null));
        Assert.False(trigger.Direction.Enabled);
    }

    [Fact]
    public void EachTypeTheAdvancedDialogListsCanBePickedThere()
    {
        CaptureWindow2 window = Window(Open(DeviceSeries.None)).DeviceModelAdapters;
        TriggerController2.TriggerData trigger = Toolbar(window, new InterfaceManager(null));
        trigger.d.Show(System.Drawing.Point.Empty);
        // The types list is the first child control of the control host in item 0, and it must
        // hold one row per available type.
        ListView types = (ListView)((ToolStripControlHost)trigger.d.Items[0]).Control.Controls[0];
        List<AdvancedTriggerType> offered = new List<AdvancedTriggerType>(window.GetTriggerController().GetAvailableTypes());
        Assert.Equal(offered.Count, types.Items.Count);
        // Row i must select offered[i], so the list follows the controller's order and each type
        // in it can be picked.
        for (int i = offered.Count - 1; i >= 0; i--)
        {
            types.Items[i].Selected = true;
            Assert.Equal(offered[i], window.GetTriggerController().GetAdvancedType());
        }
        trigger.d.Close();
    }
}
