using Velbebex.Common;
using System.Windows.Forms;
using Velbebex.Common.Dal;
using Velbebex.GarraRio;
using Xunit;

public class ViewportTests
{
    private sealed class Factory : IViewportChildFactory
    {
        public ScopeViewBase CreateViewportChild(ViewType viewType, ViewportManager parent, string name, bool addDeviceChannels)
        {
            return new WebBrowserView();
        }
    }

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

    private static CaptureWindow2 DemoWindow()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        return new CaptureWindow2(manager.SelectDevice(null, false, false, null).Open().CreateModel(false), Velbebex.GarraRio.Gui.CaptureWindowType.Scope);
    }

    [Fact]
    public void TwoByTwoSplitMakesFourViewports()
    {
        ViewportPanel grid = NewGrid();
        grid.SetLayout(GridLayout.GridSplit4);
        Assert.Equal(4, grid.NumViewports);
    }

    [Fact]
    public void AddedViewsSplitTheGridAutomatically()
    {
        ViewportPanel grid = NewGrid();
        grid.AddViewType(ViewType.WebBrowser);
        grid.AddViewType(ViewType.WebBrowser);
        Assert.Equal(GridLayout.GridSplit2, grid.GridLayout);
    }

    private sealed class SineSource : ChannelSource
    {
        public SineSource() : base(0, 0, null, System.Drawing.Color.Red) { }

        public override IBufferIndexSet a(CaptureSignature signature)
        {
            float[] volts = new float[2048];
            for (int i = 0; i < volts.Length; i++)
                volts[i] = (float)System.Math.Sin(2 * System.Math.PI * 100 * i / 2048);
            return new ChannelResult(new NonEquidistantArray(volts, EngineeringUnit.Volts), new IndexRange(0, 2047), 0);
        }
    }

    [Fact]
    public void ASpectrumViewsChannelGivesTheSpectrumOfEachCapture()
    {
        SpectrumSettings settings = new SpectrumSettings();
        Channel2 channel = new Channel2(new SineSource(), new TransformRegistry(source => new FftProcessor(settings, null, source, false)), null, null, null);
        float[] bins = ((ChannelResult)channel.GetData(null)).GetValues();
        Assert.Equal(100, System.Array.IndexOf(bins, System.Linq.Enumerable.Max(bins)));
    }

    [Fact]
    public void SpectrumModeSamplesAtTheBandsRateAndScopeGetsItsCountAndIntervalBack()
    {
        CaptureWindow2 window = DemoWindow();
        int scopeCount = window.a().SamplingConfig.CurrentNumSamples;
        TimeInterval scopeInterval = window.a().SamplingConfig.CurrentSamplingInterval;
        SpectrumSettings settings = new SpectrumSettings();
        settings.SetFrequencyBand(0);
        window.SetSpectrumSettings(settings);
        window.AttachComponents();
        window.SetWindowType(Velbebex.GarraRio.Gui.CaptureWindowType.Spectrum);
        Assert.Equal(500000f, window.a().SamplingConfig.CurrentSamplingInterval.ToNanoseconds());
        window.SetWindowType(Velbebex.GarraRio.Gui.CaptureWindowType.Scope);
        Assert.Equal(scopeCount, window.a().SamplingConfig.CurrentNumSamples);
        Assert.Equal(scopeInterval, window.a().SamplingConfig.CurrentSamplingInterval);
    }

    /// <summary>
    /// The demo's channel B carries 1 kHz: in a spectrum of the 10 kHz band its peak bin reads
    /// 1 kHz on the spectrum view's axis.
    /// </summary>
    [Fact]
    public void TheSpectrumAxisReadsTheDemosPeakAtItsFrequency()
    {
        CaptureWindow2 window = DemoWindow();
        SpectrumSettings settings = new SpectrumSettings();
        settings.SetFrequencyBand(3);
        window.SetSpectrumSettings(settings);
        window.AttachComponents();
        window.SetWindowType(Velbebex.GarraRio.Gui.CaptureWindowType.Spectrum);
        IDeviceModel model = window.a();
        model.BeginCapture(null).AsyncWaitHandle.WaitOne(5000);
        DataBuffer data = null;
        System.Threading.ManualResetEvent done = new System.Threading.ManualResetEvent(false);
        model.Device.RequestData(new ObservableFlag(), model, delegate(DataBuffer d) { data = d; done.Set(); }, new DataRequest(0, (uint)model.SamplingConfig.CurrentNumSamples, 1, DataRequestType.Block), 0);
        Assert.True(done.WaitOne(5000));
        float[] volts = new float[data.NumSamples];
        VoltageConverterFactory.CreateConverter(model.ChannelConfig(1), false).ToVolts(data.Channel(1), volts, volts.Length);
        ChannelResult spectrum = new FftProcessor(settings, null, null, false).ProcessSpectrum(new ChannelResult(new NonEquidistantArray(volts, EngineeringUnit.Volts), new IndexRange(0, (uint)volts.Length - 1), 0),
            model.SamplingConfig.CurrentSamplingInterval.ToNanoseconds() * 1e-9);

        DeviceModelSelector models = new DeviceModelSelector(window);
        AppearanceProxy appearance = new AppearanceProxy(ViewType.SpectrumView, new GraphStyle("screen", new ColourConfig(), false, false, false), false);
        GraphView graph = new GraphView(System.Drawing.Graphics.FromImage(new System.Drawing.Bitmap(400, 300)), null, appearance, models,
            null, new ViewBounds(new LinearAxisFactoriser(), 0, 1, 1, 0), new HashPatternFormatter(), 100f, false, false);
        graph.Spectrum = settings;
        Channel2 channel = new Channel2(new ChannelSource(1, 0, model, System.Drawing.Color.Red), null, null, null, null);
        Series series = new Series(models, channel, appearance);
        AxisDataRegistry registry = graph.CreateSeriesPainter(null);
        registry.AxisData.Add(series.Id(), series);
        AxisDataRegistry.AddChannelResult(registry, new AcquisitionResult(spectrum, null), channel);
        float[] bins = spectrum.GetValues();
        int peak = System.Array.IndexOf(bins, System.Linq.Enumerable.Max(bins));
        Assert.InRange(peak * graph.GetAxisSet().TimeAxisView().LabelScale, 980, 1020);
    }

    [Fact]
    public void AddSpectrumViewSplitsTheActiveWindowsGridAndSelectsTheNewView()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        InterfaceManager hub = new InterfaceManager(null);
        CaptureWindow window = new CaptureWindow(manager.SelectDevice(null, false, false, null).Open().CreateModel(false), Velbebex.GarraRio.Gui.CaptureWindowType.Scope,
            new CaptureWindowGui().Presenter, hub, null, new CaptureTests.NoProgress());
        hub.Add(window);
        window.AddViewType(ViewType.ScopeView);
        ToolbarPresenter.ControlSet controls = new ToolbarPresenter.ControlSet(hub);
        new ToolbarPresenter(hub, controls);
        controls._addSpectrumViewButton.Enabled = true;
        controls._addSpectrumViewButton.PerformClick();
        Assert.Equal(GridLayout.GridSplit2, window.ViewportGrid.GridLayout);
        Assert.Equal(ViewType.SpectrumView, window.ViewportGrid.SelectedViewport.GetSelectedViewportChild().ViewType);
        window.Dispose();
    }
}
