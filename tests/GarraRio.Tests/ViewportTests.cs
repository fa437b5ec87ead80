/*
 * Tests for the viewport grid, spectrum mode and the graph views built on a demo device.
 * `DemoWindow` opens a device and wraps its model in a scope window. `NewGrid` chains a buffer,
 * synchroniser and dispatcher into a sized panel. `DemoCapture` runs one capture and reads the
 * whole block back through a callback. `DemoSpectrumView` combines these steps: it switches a
 * window to spectrum mode, captures, transforms the result and attaches it to a laid-out graph.
 * `Drawn` then reads back the values that graph would paint.
 */
using Velbebex.Common;
using System.Windows.Forms;
using Velbebex.Common.Dal;
using Velbebex.GarraRio;
using Xunit;

public class ViewportTests
{
    /// <summary>
    /// Returns a new `WebBrowserView` for every call, whatever view type is asked for. Grid tests
    /// can then count and lay out viewports without building any real scope views.
    /// </summary>
    private sealed class Factory : IViewportChildFactory
    {
        public ScopeViewBase CreateViewportChild(ViewType viewType, ViewportManager parent, string name, bool addDeviceChannels)
        {
            return new WebBrowserView();
        }
    }

    /// <summary>
    /// The construction order is forced by the constructors: the buffer needs the window and pool,
    /// the synchroniser needs the buffer, and the dispatcher needs both. The panel is given a fixed
    /// size before it is returned.
    /// </summary>
    private static ViewportPanel NewGrid()
    {
        CaptureWindow2 window = DemoWindow();
        DataPool pool = new DataPool();
        CircularBuffer buffer = new CircularBuffer(window, null, pool, 4);
        BufferSynchroniser synchroniser = new BufferSynchroniser(buffer, pool, null, new AutoRepeatController(pool, new CaptureTests.NoProgress()));
        ViewportPanel panel = new ViewportPanel(new Factory(), synchroniser, new DataDispatcher(buffer, synchroniser), window, new DataSource(), null);
        panel.Size = new System.Drawing.Size(800, 600);
        return panel;
    }

    /// <summary>
    /// Enumerates devices with no series filter, selects one with no explicit choice, opens it and
    /// builds a scope-type window on its model. Every call repeats the whole sequence, so windows
    /// from separate calls share no objects created here.
    /// </summary>
    internal static CaptureWindow2 DemoWindow()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        return new CaptureWindow2(manager.SelectDevice(null, false, false, null).Open().CreateModel(false), Velbebex.GarraRio.Gui.CaptureWindowType.Scope);
    }

    [Fact]
    public void TwoByTwoSplitMakesFourViewports()
    {
        ViewportPanel grid = NewGrid();
        // Passing `GridSplit4` to `SetLayout` must yield exactly four viewports.
        grid.SetLayout(GridLayout.GridSplit4);
        Assert.Equal(4, grid.NumViewports);
    }

    [Fact]
    public void AddedViewsSplitTheGridAutomatically()
    {
        ViewportPanel grid = NewGrid();
        // No layout is set by hand: adding the second view must move the grid to `GridSplit2` by
        // itself.
        grid.AddViewType(ViewType.WebBrowser);
        grid.AddViewType(ViewType.WebBrowser);
        Assert.Equal(GridLayout.GridSplit2, grid.GridLayout);
    }

    private sealed class SineSource : ChannelSource
    {
        /// <summary>
        /// The base arguments are fixed; `a` ignores the signature and builds its samples itself.
        /// </summary>
        public SineSource() : base(0, 0, null, System.Drawing.Color.Red) { }

        public override IBufferIndexSet a(CaptureSignature signature)
        {
            // Produces 2048 samples of a sine making exactly 100 whole cycles across the block, so
            // one period is 20.48 samples. For example, i = 512 gives an argument of
            // 2π·100·512/2048 = 100π.
            float[] volts = new float[2048];
            for (int i = 0; i < volts.Length; i++)
                volts[i] = (float)System.Math.Sin(2 * System.Math.PI * 100 * i / 2048);
            // The index range 0 to 2047 is inclusive and covers every sample of the array.
            return new ChannelResult(new NonEquidistantArray(volts, EngineeringUnit.Volts), new IndexRange(0, 2047), 0);
        }
    }

    [Fact]
    public void ASpectrumViewsChannelGivesTheSpectrumOfEachCapture()
    {
        SpectrumSettings settings = new SpectrumSettings();
        // The channel's transform registry wraps its source in an `FftProcessor`, so `GetData`
        // yields a spectrum rather than volts. Passing a null signature works only because
        // `SineSource` never reads it.
        Channel2 channel = new Channel2(new SineSource(), new TransformRegistry(source => new FftProcessor(settings, null, source, false)), null, null, null);
        float[] bins = ((ChannelResult)channel.GetData(null)).GetValues();
        // A tone of exactly 100 cycles per block lands on FFT bin 100, so the largest bin must sit
        // at index 100.
        Assert.Equal(100, System.Array.IndexOf(bins, System.Linq.Enumerable.Max(bins)));
    }

    [Fact]
    public void SpectrumModeSamplesAtTheBandsRateAndScopeGetsItsCountAndIntervalBack()
    {
        CaptureWindow2 window = DemoWindow();
        // The scope's sample count and interval are recorded before any switch, so the test can
        // check that returning to Scope restores both exactly.
        int scopeCount = window.a().SamplingConfig.CurrentNumSamples;
        TimeInterval scopeInterval = window.a().SamplingConfig.CurrentSamplingInterval;
        SpectrumSettings settings = new SpectrumSettings();
        settings.SetFrequencyBand(0);
        window.SetSpectrumSettings(settings);
        // Components are attached after the spectrum settings are set and before the window type
        // changes.
        window.AttachComponents();
        window.SetWindowType(Velbebex.GarraRio.Gui.CaptureWindowType.Spectrum);
        Assert.Equal(500000f, window.a().SamplingConfig.CurrentSamplingInterval.ToNanoseconds());
        window.SetWindowType(Velbebex.GarraRio.Gui.CaptureWindowType.Scope);
        Assert.Equal(scopeCount, window.a().SamplingConfig.CurrentNumSamples);
        Assert.Equal(scopeInterval, window.a().SamplingConfig.CurrentSamplingInterval);
    }

    /// <summary>
    /// The window's switch to Spectrum leaves the unit at the spectrum's count (twice its bins),
    /// which the scope's idle adapter set back to its own.
    /// </summary>
    [Fact]
    public void AWindowSwitchedToSpectrumKeepsTheSpectrumsSampleCount()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        // Unlike the other tests, this one uses the full `CaptureWindow` with a presenter,
        // interface manager and progress sink, and it disposes the window at the end.
        CaptureWindow window = new CaptureWindow(manager.SelectDevice(null, false, false, null).Open().CreateModel(false), Velbebex.GarraRio.Gui.CaptureWindowType.Scope,
            new CaptureWindowGui().Presenter, new InterfaceManager(null), null, new CaptureTests.NoProgress());
        window.SetWindowType(Velbebex.GarraRio.Gui.CaptureWindowType.Spectrum);
        // The expected count is derived from default settings: twice the bin count of a fresh
        // `SpectrumSettings`.
        Assert.Equal(2 * new SpectrumSettings().GetNumBins(), window.DeviceModelAdapters.a().SamplingConfig.CurrentNumSamples);
        window.Dispose();
    }

    /// <summary>
    /// A capture of the demo unit, as the window's buffer holds it.
    /// </summary>
    private static CaptureSignature DemoCapture(IDeviceModel model)
    {
        // Waits at most 5 seconds for the capture to begin.
        model.BeginCapture(null).AsyncWaitHandle.WaitOne(5000);
        DataBuffer data = null;
        System.Threading.ManualResetEvent done = new System.Threading.ManualResetEvent(false);
        // Requests a block from sample 0 covering the model's current sample count, so the buffer
        // holds exactly what the capture took.
        DataRequest request = new DataRequest(0, (uint)model.SamplingConfig.CurrentNumSamples, 1, DataRequestType.Block);
        // The callback stores the buffer, then signals the event. The test reads `data` only after
        // the event is set, so the callback's assignment is visible when it is used.
        model.Device.RequestData(new ObservableFlag(), model, delegate(DataBuffer d) { data = d; done.Set(); }, request, 0);
        // Fails the test after 5 seconds instead of hanging if the callback never runs.
        Assert.True(done.WaitOne(5000));
        CaptureData captured = CaptureData.FromBuffer(data, request);
        return new CaptureSignature(captured, null, null, null, captured.CaptureTime);
    }

    /// <summary>
    /// A spectrum view of the settings' band, laid out at 400 x 300, drawing the spectrum of a
    /// capture of the demo's channel B (a 1 kHz sine of 1 V) as its series.
    /// </summary>
    internal static GraphView DemoSpectrumView(SpectrumSettings settings, out Channel2 channel, out CaptureSignature capture)
    {
        CaptureWindow2 window = DemoWindow();
        window.SetSpectrumSettings(settings);
        window.AttachComponents();
        // The window is switched to spectrum mode before the capture, so the capture is taken with
        // the spectrum's sample count and interval.
        window.SetWindowType(Velbebex.GarraRio.Gui.CaptureWindowType.Spectrum);
        capture = DemoCapture(window.a());
        channel = new Channel2(new ChannelSource(1, 1, window.a(), System.Drawing.Color.Red), null, null, null, null);
        // The FFT is run directly on the channel source's raw result, because this channel has no
        // transform registry. The capture's sample spacing in seconds sets the frequency scale.
        ChannelResult spectrum = new FftProcessor(settings, null, null, false).ProcessSpectrum((ChannelResult)channel.DataSource.a(capture), ((CaptureData)capture.a()).SampleSeconds);

        DeviceModelSelector models = new DeviceModelSelector(window);
        AppearanceProxy appearance = new AppearanceProxy(ViewType.SpectrumView, new GraphStyle("screen", new ColourConfig(), false, false, false), false);
        // The graph draws into the graphics of a 400 x 300 bitmap, matching the graph size set
        // below.
        GraphView graph = new GraphView(System.Drawing.Graphics.FromImage(new System.Drawing.Bitmap(400, 300)), null, appearance, models,
            null, new ViewBounds(new LinearAxisFactoriser(), 0, 1, 1, 0), new HashPatternFormatter(), 100f, false, false);
        graph.Spectrum = settings;
        Series series = new Series(models, channel, appearance);
        AxisDataRegistry registry = graph.CreateSeriesPainter(null);
        // The series is registered under its own id before the spectrum result is attached, so the
        // result has a series to bind to.
        registry.AxisData.Add(series.Id(), series);
        AxisDataRegistry.AddChannelResult(registry, new AcquisitionResult(spectrum, capture), channel);
        graph.SetGraphSize(new System.Drawing.Size(400, 300));
        // The graph is resized after its size is set, so the axes are laid out before a test reads
        // them.
        graph.ResizeGraph();
        return graph;
    }

    /// <summary>
    /// Reads the values held in the channel's series render state, which are the values the view
    /// actually draws rather than the raw FFT output.
    /// </summary>
    private static float[] Drawn(GraphView graph, Channel2 channel)
    {
        return ((ResultDrawable)graph.GetAxisSet().FindSeries(channel).RenderState()).Result.GetValues();
    }

    /// <summary>
    /// The demo's channel B carries 1 kHz: in a spectrum of the 10 kHz band its peak bin reads
    /// 1 kHz on the spectrum view's axis.
    /// </summary>
    [Fact]
    public void TheSpectrumAxisReadsTheDemosPeakAtItsFrequency()
    {
        SpectrumSettings settings = new SpectrumSettings();
        // Band 3 is used here; the existing comment above names its span.
        settings.SetFrequencyBand(3);
        Channel2 channel;
        CaptureSignature capture;
        GraphView graph = DemoSpectrumView(settings, out channel, out capture);
        float[] bins = Drawn(graph, channel);
        int peak = System.Array.IndexOf(bins, System.Linq.Enumerable.Max(bins));
        // Multiplying the peak bin index by the time axis' label scale converts the bin into the
        // axis reading, which must fall within 980 to 1020.
        Assert.InRange(peak * graph.GetAxisSet().TimeAxisView().LabelScale, 980, 1020);
    }

    /// <summary>
    /// In dBV, the demo's 1 kHz peak and the noise floor (the median bin) are both within the
    /// spectrum view's value axis.
    /// </summary>
    [Fact]
    public void ASpectrumViewsValueAxisHoldsTheDemosPeakAndNoiseFloor()
    {
        Channel2 channel;
        CaptureSignature capture;
        GraphView graph = DemoSpectrumView(new SpectrumSettings(), out channel, out capture);
        // Sorting a clone leaves the drawn array untouched, whether or not `GetValues` returns the
        // series' own storage.
        float[] bins = (float[])Drawn(graph, channel).Clone();
        System.Array.Sort(bins);
        VisibleRange shown = graph.GetAxisSet().ViewFor(graph.GetAxisSet().FindSeries(channel)).VisibleRange;
        // After sorting, the last element is the peak and the element at the middle index is the
        // median, or the upper median for an even length. Both must lie inside the value axis'
        // visible range.
        Assert.InRange(bins[bins.Length - 1], shown.Minimum, shown.Maximum);
        Assert.InRange(bins[bins.Length / 2], shown.Minimum, shown.Maximum);
    }

    /// <summary>
    /// The view's spectrum rows read the demo's B from the spectrum drawn: 1 kHz, and the THD of
    /// a clean sine.
    /// </summary>
    [Fact]
    public void SpectrumRowsOnTheDemosBReadOneKilohertzAndACleanSine()
    {
        Channel2 channel;
        CaptureSignature capture;
        GraphView graph = DemoSpectrumView(new SpectrumSettings(), out channel, out capture);
        // A second demo window supplies the store and model selector the measurement manager
        // needs. The markers still come from the spectrum graph.
        CaptureWindow2 window = DemoWindow();
        MeasurementStore store = new MeasurementStore(window, 20);
        MeasurementManager manager = new MeasurementManager(new MarkerGroup(graph), null, store, new HistogramCollection(100, store), new DeviceModelSelector(window), null, null, false);
        manager.CreateAndAdd(channel, new SpectrumFrequencyMeasurement(), Velbebex.GarraRio.ProcessingBlocks.Measurements.MeasurementScope.WholeTrace, null, false);
        manager.CreateAndAdd(channel, new ThdMeasurement(), Velbebex.GarraRio.ProcessingBlocks.Measurements.MeasurementScope.WholeTrace, null, false);
        // Processing the capture evaluates both measurements, in the order they were added, so
        // index 0 is the frequency and index 1 is the THD.
        manager.ProcessCapture(capture);
        string frequency = manager.GetMeasurements()[0].Result;
        // The result text is a number, a space and a unit. A " kHz" suffix scales the number by
        // 1000, so "1.00 kHz" reads as 1000.
        Assert.InRange(double.Parse(frequency.Split(' ')[0]) * (frequency.EndsWith(" kHz") ? 1000 : 1), 980, 1020);
        // Only the leading number of the THD result is checked, and it must lie between -200 and
        // -60.
        Assert.InRange(double.Parse(manager.GetMeasurements()[1].Result.Split(' ')[0]), -200, -60);
    }

    /// <summary>
    /// An XY view draws B against its selected channel A: with the generator off, A is 0 V, so
    /// B's trace stands at the middle of the horizontal axis.
    /// </summary>
    [Fact]
    public void AnXyViewsXValuesAreChannelAs()
    {
        CaptureWindow2 window = DemoWindow();
        window.AttachComponents();
        DeviceModelSelector models = new DeviceModelSelector(window);
        ChannelManager channels = new ChannelManager(new ChannelRepository(window.a(), new[] { System.Drawing.Color.Blue, System.Drawing.Color.Red }), models, null, true, null, null);
        // The first available channel becomes the selected channel, which the XY view uses as its
        // horizontal source.
        channels.SetSelectedChannel(channels.GetAvailableChannels()[0]);
        AppearanceProxy appearance = new AppearanceProxy(ViewType.XY, new GraphStyle("screen", new ColourConfig(), false, false, false), false);
        GraphView graph = new GraphView(System.Drawing.Graphics.FromImage(new System.Drawing.Bitmap(400, 300)), null, appearance, models,
            null, new ViewBounds(new LinearAxisFactoriser(), 0, 1, 1, 0), new FixedDigitFormatter(), 100f, true, false);
        AxisDataRegistry registry = graph.CreateSeriesPainter(channels);
        foreach (Channel2 channel in channels.GetAvailableChannels())
            registry.AddAxisData(System.Guid.NewGuid(), channel, appearance);
        graph.SetGraphSize(new System.Drawing.Size(400, 300));
        graph.ResizeGraph();
        CaptureSignature capture = DemoCapture(window.a());
        foreach (Channel2 channel in channels.GetAvailableChannels())
            AxisDataRegistry.AddChannelResult(registry, new AcquisitionResult(channel.GetData(capture), capture), channel);
        registry.UpdateGraph();
        graph.GetDrawingFactory().a(new PlotControl { Size = new System.Drawing.Size(400, 300) });
        System.Drawing.Bitmap picture = graph.GetDrawingFactory().d();
        System.Drawing.Rectangle plot = System.Drawing.Rectangle.Round(graph.PlotBounds);
        // The horizontal centre of the plot, which the trace must hug when A is 0 V.
        float middle = plot.Left + plot.Width / 2f;
        int red = 0;
        // Both loops start one pixel inside the plot bounds, which skips the plot border.
        for (int x = plot.Left + 1; x < plot.Right; x++)
            for (int y = plot.Top + 1; y < plot.Bottom; y++)
                if (picture.GetPixel(x, y).R > 200 && picture.GetPixel(x, y).G < 50)
                {
                    red++;
                    // Every red pixel must lie within 3 pixels of the centre line.
                    Assert.InRange(x, middle - 3, middle + 3);
                }
        // Requiring more than 10 red pixels stops the test from passing with no trace drawn at
        // all, when the loop above would assert nothing.
        Assert.True(red > 10, "red pixels: " + red);
    }

    [Fact]
    public void AddSpectrumViewSplitsTheActiveWindowsGridAndSelectsTheNewView()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        InterfaceManager hub = new InterfaceManager(null);
        CaptureWindow window = new CaptureWindow(manager.SelectDevice(null, false, false, null).Open().CreateModel(false), Velbebex.GarraRio.Gui.CaptureWindowType.Scope,
            new CaptureWindowGui().Presenter, hub, null, new CaptureTests.NoProgress());
        // Adding the window to the hub makes it a window the toolbar can act on. `AddViewType`
        // then leaves the grid with a single scope view.
        hub.Add(window);
        window.AddViewType(ViewType.ScopeView);
        ToolbarPresenter.ControlSet controls = new ToolbarPresenter.ControlSet(hub);
        // The presenter is built only for its effect on the controls; the test keeps no reference
        // to it.
        new ToolbarPresenter(hub, controls);
        // `PerformClick` does nothing on a disabled button, so the button is enabled before it is
        // clicked.
        controls._addSpectrumViewButton.Enabled = true;
        controls._addSpectrumViewButton.PerformClick();
        // The click must split the one-view grid into two and select the new spectrum view.
        Assert.Equal(GridLayout.GridSplit2, window.ViewportGrid.GridLayout);
        Assert.Equal(ViewType.SpectrumView, window.ViewportGrid.SelectedViewport.GetSelectedViewportChild().ViewType);
        window.Dispose();
    }
}
