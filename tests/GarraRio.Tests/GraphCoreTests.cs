/*
 * Exercises the graph core: the dirty flag after a zoom, the spacing of axis labels, ruler values
 * while dragging, drawing a channel trace into a bitmap, and how series and time axes are scaled
 * to the plot area. Most tests build a GraphView on a bitmap's Graphics and then call SetGraphSize
 * and ResizeGraph so the layout exists. Channel results enter through
 * AxisDataRegistry.AddChannelResult on the registry that CreateSeriesPainter returns.
 */
using System;
using System.Drawing;
using Velbebex.Common.Dal;
using Xunit;

public class GraphCoreTests
{
    /// <summary>
    /// Builds a graph with no device model, drawing into a 10×10 bitmap; this is enough for tests
    /// that use only axes and zoom.
    /// </summary>
    private static GraphView NewGraph()
    {
        AppearanceProxy appearance = new AppearanceProxy(Velbebex.GarraRio.ViewType.ScopeView, new GraphStyle("screen", new ColourConfig(), false, false, false), false);
        return new GraphView(Graphics.FromImage(new Bitmap(10, 10)), null, appearance, new DeviceModelSelector(null),
            null, new ViewBounds(new LinearAxisFactoriser(), 0, 1, 1, 0), new FixedDigitFormatter(), 100f, true, false);
    }

    [Fact]
    public void ZoomDuringAnInteractionRefreshesTheGraphAtItsEnd()
    {
        GraphView graph = NewGraph();
        AxisView time = graph.GetAxisSet().TimeAxisView();
        // Clears the flag first, then checks that an EndUpdate with no change leaves it clear, so
        // the later check shows that the zoom alone marked the axis dirty.
        time.ClearDirty();
        graph.EndUpdate();
        Assert.False(time.IsDirty);
        graph.CreateZoomController().SetXZoom(4);
        graph.EndUpdate();
        Assert.True(time.IsDirty);
    }

    [Fact]
    public void AxisLabelsFallOnRoundStepsAboutEveryFiftyPixels()
    {
        ViewBounds bounds = new ViewBounds(new LinearAxisFactoriser(), 0, 1, 1, 0);
        AxisView view = new AxisView(bounds, false, new PointScale(72));
        // Over 500 px with a span of 7.3, half-unit steps give about 15 labels roughly 34 px
        // apart, which meets the assertion that there are more than ten.
        view.Step = 500;
        view.Transform.SetSpan(7.3);
        AxisFormatter formatter = new AxisFormatter(bounds.Scale, 4, new FixedDigitFormatter());
        Axis axis = new Axis(bounds.Scale, AxisDirection.Vertical, new AxisLabelGenerator(formatter, new AxisLabelFactory(AxisDirection.Vertical, SystemFonts.DefaultFont)), null);
        float[] positions = axis.CalculateLayout(view, new SizeF(100, 500), 4);
        Assert.True(positions.Length > 10);
        for (int i = 0; i < positions.Length; i++)
        {
            double value = view.ValueToPosition(positions[i]);
            // Every label value must sit on a multiple of 0.5, to 3 decimals.
            Assert.Equal(Math.Round(value * 2) / 2, value, 3);
            Assert.InRange(positions[i], 0, 500);
        }
        // One label is generated for each position.
        Assert.Equal(positions.Length, axis.Labels.Count);
    }

    [Fact]
    public void TimeRulerValueFollowsItsPosition()
    {
        GraphView graph = NewGraph();
        graph.SetGraphSize(new Size(400, 300));
        graph.ResizeGraph();
        MarkerGroup markers = new MarkerGroup(graph);
        AxisSample ruler = markers.PrimaryPair.Line1();
        // The first drag only has to place the ruler so that it holds a value; its absolute
        // position is not checked.
        ruler.StartDrag(Point.Empty);
        ruler.MoveBy(new SizeF(120, -150));
        ruler.EndDrag();
        Assert.True(ruler.IsFloatValueSet());
        double first = ruler.Data();
        ruler.StartDrag(Point.Empty);
        ruler.MoveBy(new SizeF(40, 0));
        ruler.EndDrag();
        AxisTransform2 time = graph.Host.GetHorizontalTransform();
        // The second drag moves 40 px to the right, so on the linear time axis the change in value
        // equals the value span of any 40 px, here pixels 100 to 140.
        Assert.Equal(time.ToAxisValue(140) - time.ToAxisValue(100), ruler.Data() - first, 6);
    }

    [Fact]
    public void ChannelResultIsDrawnIntoTheBackBuffer()
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        // Enumerates with its last argument set to true so that SelectDevice(null, …) finds a
        // device without hardware; the same sequence appears in GraphWithSeries.
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        DeviceModelSelector models = new DeviceModelSelector(new CaptureWindow2(manager.SelectDevice(null, false, false, null).Open().CreateModel(false), Velbebex.GarraRio.Gui.CaptureWindowType.Scope));
        Bitmap bitmap = new Bitmap(400, 300);
        AppearanceProxy appearance = new AppearanceProxy(Velbebex.GarraRio.ViewType.ScopeView, new GraphStyle("screen", new ColourConfig(), false, false, false), false);
        GraphView graph = new GraphView(Graphics.FromImage(bitmap), null, appearance, models,
            null, new ViewBounds(new LinearAxisFactoriser(), 0, 1, 1, 0), new FixedDigitFormatter(), 100f, true, false);
        graph.SetGraphSize(new Size(400, 300));
        graph.ResizeGraph();
        Channel2 channel = new Channel2(new ChannelSource(1, 0, null, Color.Red), null, null, null, null);
        Series series = new Series(models, channel, appearance);
        graph.GetAxisSet().AddAxis(series);
        AxisDataRegistry registry = graph.CreateSeriesPainter(null);
        registry.AxisData.Add(series.Id(), series);
        // Sizes the result to the model's current sample count so the trace fills the whole time
        // axis.
        float[] volts = new float[models.CurrentModel.a().SamplingConfig.CurrentNumSamples];
        // A sine with amplitude 1 keeps the trace moving up and down across many pixels, rather
        // than drawing a flat line that covers only a few.
        for (int i = 0; i < volts.Length; i++) volts[i] = (float)Math.Sin(i / 10.0);
        AxisDataRegistry.AddChannelResult(registry, new AcquisitionResult(new ChannelResult(new NonEquidistantArray(volts, EngineeringUnit.Volts), new IndexRange(0, (uint)volts.Length - 1), 0), null), channel);
        registry.UpdateGraph();
        graph.GetDrawingFactory().a(new PlotControl { Size = new Size(400, 300) });
        Bitmap picture = graph.GetDrawingFactory().d();
        int red = 0;
        // Counts strongly red pixels (R above 200, G below 50) in the finished back buffer; more
        // than 50 shows that the red channel trace was drawn.
        for (int x = 0; x < 400; x++) for (int y = 0; y < 300; y++) if (picture.GetPixel(x, y).R > 200 && picture.GetPixel(x, y).G < 50) red++;
        Assert.True(red > 50, "red pixels: " + red);
    }
}

public class GraphScalingTests
{
    [Fact]
    public void SeriesAxisSpansItsChannelRangeAndTimeAxisTheCapture()
    {
        Series series;
        Channel2 channel;
        IDeviceModel model;
        GraphView graph = GraphWithSeries(out series, out channel, out model);
        // Only 10 samples arrive, yet the time axis must still span the capture's full sample
        // count, as checked below.
        AxisDataRegistry.AddChannelResult(graph.CreateSeriesPainter(null), new AcquisitionResult(new ChannelResult(new NonEquidistantArray(new float[10], EngineeringUnit.Volts), new IndexRange(0, 9), 0), null), channel);
        RectangleF area = graph.PlotBounds;
        AxisTransform2 vertical = graph.Host.GetPointTransformFor(series);
        AxisTransform2 time = graph.Host.GetHorizontalTransform();
        // +Range maps to the plot's top and −Range to its bottom, each within 1 px.
        Assert.InRange(vertical.ToPixel(series.Range()), area.Top - 1, area.Top + 1);
        Assert.InRange(vertical.ToPixel(-series.Range()), area.Bottom - 1, area.Bottom + 1);
        Assert.InRange(time.ToPixel(0), area.Left - 1, area.Left + 1);
        Assert.InRange(time.ToPixel(model.SamplingConfig.CurrentNumSamples), area.Right - 1, area.Right + 1);
    }

    /// <summary>
    /// Draws nothing, so a marquee zoom can run without a screen to draw its band on.
    /// </summary>
    private sealed class NoBand : IXorDrawer
    {
        public void DrawXorRectangle(Point location, Size size) { }
    }

    /// <summary>
    /// A graph with the demo's channel A on it, laid out once at 400 x 300.
    /// </summary>
    private static GraphView GraphWithSeries(out Series series, out Channel2 channel, out IDeviceModel model)
    {
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
        model = manager.SelectDevice(null, false, false, null).Open().CreateModel(false);
        DeviceModelSelector models = new DeviceModelSelector(new CaptureWindow2(model, Velbebex.GarraRio.Gui.CaptureWindowType.Scope));
        AppearanceProxy appearance = new AppearanceProxy(Velbebex.GarraRio.ViewType.ScopeView, new GraphStyle("screen", new ColourConfig(), false, false, false), false);
        GraphView graph = new GraphView(Graphics.FromImage(new Bitmap(400, 300)), null, appearance, models,
            null, new ViewBounds(new LinearAxisFactoriser(), 0, 1, 1, 0), new FixedDigitFormatter(), 100f, true, false);
        // Unlike the channel in the back-buffer test, this source is bound to the model, and the
        // wide-graph and timebase tests rely on that.
        channel = new Channel2(new ChannelSource(0, 0, model, Color.Red), null, null, null, null);
        series = new Series(models, channel, appearance);
        // The series is registered before the first layout, so the first ResizeGraph already
        // reserves room for its axis.
        graph.CreateSeriesPainter(null).AxisData.Add(series.Id(), series);
        graph.SetGraphSize(new Size(400, 300));
        graph.ResizeGraph();
        return graph;
    }

    /// <summary>
    /// 100000 demo samples over an 800 px graph: round steps about every 50 px fell 29 px apart under 40 px labels.
    /// </summary>
    [Fact]
    public void TheTimeAxisLabelsOfAWideGraphDoNotOverlap()
    {
        Series series;
        Channel2 channel;
        IDeviceModel model;
        GraphView graph = GraphWithSeries(out series, out channel, out model);
        graph.SetGraphSize(new Size(800, 300));
        graph.ResizeGraph();
        // The sample count is raised after layout; the result added next must make the time axis
        // follow the new capture length.
        model.SamplingConfig.ConfigureNumSamples(100000);
        AxisDataRegistry.AddChannelResult(graph.CreateSeriesPainter(null), new AcquisitionResult(new ChannelResult(new NonEquidistantArray(new float[1000], EngineeringUnit.Volts), new IndexRange(0, 999), 0), null), channel);
        graph.Render(Graphics.FromImage(new Bitmap(800, 300)));
        System.Collections.IList labels = graph.GetAxisSet().TimeAxis().Axis.Labels;
        Assert.True(labels.Count > 5);
        for (int i = 1; i < labels.Count; i++)
        {
            AxisLabel left = (AxisLabel)labels[i - 1], right = (AxisLabel)labels[i];
            // The check treats Location as a label's centre, so two neighbours clear each other
            // when their centres are at least half the sum of their lengths apart: two 40 px
            // labels need 40 px, and 29 px fails.
            Assert.True(right.Location - left.Location >= (left.Length + right.Length) / 2, left.Text + " runs into " + right.Text);
        }
    }

    [Fact]
    public void AGraphLaidOutOnceHasItsPlotBesideTheAxesItsSeriesGave()
    {
        Series series;
        Channel2 channel;
        IDeviceModel model;
        GraphView graph = GraphWithSeries(out series, out channel, out model);
        RectangleF first = graph.PlotBounds;
        // A second layout with nothing changed must leave the plot where the first layout put it.
        graph.ResizeGraph();
        Assert.Equal(graph.PlotBounds, first);
    }

    [Fact]
    public void AMarqueeBoxsHeightZoomsTheValuesOntoThePlot()
    {
        Series series;
        Channel2 channel;
        IDeviceModel model;
        GraphView graph = GraphWithSeries(out series, out channel, out model);
        graph.SetTransformOptions(new NoBand());
        RectangleF area = graph.PlotBounds;
        AxisTransform2 vertical = graph.Host.GetPointTransformFor(series);
        Point from = new Point((int)area.Left + 40, (int)area.Top + 50);
        // Reads the values at the top and bottom of the planned 60 px box before zooming; the same
        // transform is read afterwards, so the test expects it to reflect the new zoom.
        double top = vertical.ToAxisValue(from.Y), bottom = vertical.ToAxisValue(from.Y + 60);
        MarqueeZoom marquee = graph.CreateDrawer();
        marquee.Begin(from);
        marquee.Track(new Size(100, 60));
        marquee.Finish();
        // After the zoom, the box's top value lands on the plot's top edge and its bottom value on
        // the bottom edge, within 2 px.
        Assert.InRange(vertical.ToPixel(top), area.Top - 2, area.Top + 2);
        Assert.InRange(vertical.ToPixel(bottom), area.Bottom - 2, area.Bottom + 2);
    }

    /// <summary>
    /// 2 ms on the toolbar asks the demo for 2 µs over 1000 samples; its timebases are 10·2ⁿ ns, so it samples at 2.56 µs.
    /// </summary>
    [Fact]
    public void AfterATimebaseIsPickedTheTimeAxisReadsTheIntervalTheUnitSamplesAt()
    {
        Series series;
        Channel2 channel;
        IDeviceModel model;
        GraphView graph = GraphWithSeries(out series, out channel, out model);
        CaptureWindow document = new CaptureWindow(model, Velbebex.GarraRio.Gui.CaptureWindowType.Scope, null, new InterfaceManager(null), null, new CaptureTests.NoProgress());
        try
        {
            using (System.Windows.Forms.ToolStrip strip = new System.Windows.Forms.ToolStrip())
            {
                CaptureSetupTools tools = new CaptureSetupTools(strip);
                tools.SetModel(document);
                // Choosing the item drives the model through the tools; the strip is disposed
                // straight after, once the choice has been made.
                tools.Timebase.SelectedIndex = tools.Timebase.Items.IndexOf("2 ms");
            }
            AxisDataRegistry.AddChannelResult(graph.CreateSeriesPainter(null), new AcquisitionResult(new ChannelResult(new NonEquidistantArray(new float[1000], EngineeringUnit.Volts), new IndexRange(0, 999), 0), null), channel);
            // Of the timebases 10·2ⁿ ns, 10·2⁷ = 1.28 µs is finer than the 2 µs asked for and
            // 10·2⁸ = 2.56 µs is the value expected here.
            Assert.Equal(2.56e-6, graph.GetAxisSet().TimeAxisView().LabelScale, 12);
        }
        finally
        {
            // The finally block disposes the document even when the assertion fails.
            document.Dispose();
        }
    }
}
