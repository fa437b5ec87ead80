/*
 * Tests the graphing layer, first piece by piece and then wired together. The early tests drive
 * small parts directly: axis factorisers, slot and splitter layout, the zoom and offset mapping
 * with saved state, value-range set operations, label overlap, and colour batching in the shared
 * PreferenceStore. Later tests build a GraphView, either through NewGraph or on a device model
 * from DeviceSelectionManager. They send mouse presses and releases through a MouseController to
 * zoom or drop rulers, then read values back through transforms and formatters. The last tests go
 * through the properties box and a main window holding an opened data file.
 */
using System.Drawing;
using Velbebex.GarraRio.Graphing;
using Xunit;

public class ViewTests
{
    [Fact]
    public void LinearFactoriserPicksAPowerOfAThousandFromTheLargerEnd()
    {
        // The multiplier follows the end of the range with the larger magnitude. For 0..2500 that
        // end is 2500, giving 1e-3 (thousands). For -0.004..0.001 it is 0.004, giving 1e3
        // (thousandths).
        LinearAxisFactoriser factoriser = new LinearAxisFactoriser();
        factoriser.Calculate(0, 2500);
        Assert.Equal(1e-3, factoriser.Multiplier, 12);
        factoriser.Calculate(-0.004, 0.001);
        Assert.Equal(1e3, factoriser.Multiplier, 6);
        // For 0..2 the test expects BestPrecisionMultiplier(0.0005) to be 1e6, so that 0.0005
        // shows as 500.
        factoriser.Calculate(0, 2);
        Assert.Equal(500.0, 0.0005 * factoriser.BestPrecisionMultiplier(0.0005), 6);
        // An empty range 0..0 has no magnitude, and both the linear and the log factoriser must
        // leave the multiplier at 1.
        factoriser.Calculate(0, 0);
        Assert.Equal(1.0, factoriser.Multiplier);
        LogAxisFactoriser log = new LogAxisFactoriser();
        log.Calculate(0, 0);
        Assert.Equal(1.0, log.Multiplier);
    }

    [Fact]
    public void AxisColumnsPackLeftFromTheStartAndRightFromTheFarEdge()
    {
        // Every slot gets scale 10. One axis goes into left slot 0, and two go into right slots 1
        // and 3. Across 100 units the left column ends at 10 and the right column starts at 80,
        // which is 100 minus two occupied slots of 10. So the expected values count only occupied
        // slots as taking width, and right slot 1 sits 10 in from that start.
        SlotLayout slots = new SlotLayout();
        foreach (LayoutElement element in slots.AllSlots())
        {
            element.ApplyScale(10f);
        }
        slots.LeftSlots()[0].AxisIds().Add(System.Guid.NewGuid());
        slots.RightSlots()[1].AxisIds().Add(System.Guid.NewGuid());
        slots.RightSlots()[3].AxisIds().Add(System.Guid.NewGuid());
        slots.Arrange(100f);
        Assert.Equal(10f, slots.LeftEnd());
        Assert.Equal(80f, slots.RightStart());
        Assert.Equal(10f, slots.RightSlots()[1].Offset());
    }

    [Fact]
    public void GridCellsLieBetweenTheSplitters()
    {
        // The client area is 300 by 200. The expected left cell spans x 0..100 and the right cell
        // starts at 103 with width 197, reaching 300. That leaves x 100..103 between them. The
        // middle splitter is the right edge of one cell and the left edge of the other, and both
        // EdgeBounds calls pass edges as bottom, left, right, top.
        Sized client = new Sized { Client = new Rectangle(0, 0, 300, 200) };
        InnerSplitter middle = new InnerSplitter(client, 1, 3);
        middle.a(100);
        IEdge top = new EdgeSplitter(client, 3), bottom = new EdgeSplitter(client, 0);
        Rectangle left = new EdgeBounds(bottom, new EdgeSplitter(client, 1), middle, top).GetBounds();
        Rectangle right = new EdgeBounds(bottom, middle, new EdgeSplitter(client, 2), top).GetBounds();
        Assert.Equal(new Rectangle(0, 0, 100, 200), left);
        Assert.Equal(new Rectangle(103, 0, 197, 200), right);
    }

    [Fact]
    public void ZoomAndPanMoveTheAxisMappingAndASavedStateUndoesThem()
    {
        // With span 10 and extent 100, the test expects value 6 to map to 20 pixels at zoom 2 and
        // to 40 once the offset is 10. ToValue must invert 40 back to 6.
        AxisTransform transform = new AxisTransform();
        transform.SetSpan(10);
        transform.SetExtent(100);
        transform.Zoom = 2;
        Assert.Equal(20, transform.ToPixels(6), 9);
        transform.Offset = 10;
        Assert.Equal(40, transform.ToPixels(6), 9);
        Assert.Equal(6, transform.ToValue(40), 9);
        // SaveState captures zoom and offset. After both are changed, RestoreState must bring back
        // zoom 2 and the same mapping of 6 to 40.
        AxisState saved = new AxisState();
        transform.SaveState(saved);
        transform.Zoom = 4;
        transform.Offset = 50;
        transform.RestoreState(saved);
        Assert.Equal(2, transform.Zoom);
        Assert.Equal(40, transform.ToPixels(6), 9);
        AxisState copy = new AxisState();
        // Changing the saved state's own transform and then copying it carries zoom 3 into the
        // copy, and the source keeps zoom 3.
        saved.Transform().Zoom = 3;
        saved.CopyTo(copy);
        Assert.Equal(3, copy.Transform().Zoom);
        Assert.Equal(3, saved.Transform().Zoom);
    }

    [Fact]
    public void RangesIntersectToTheirOverlapAndUniteToCoverBoth()
    {
        // Low is 0..10 V, high 5..20 V, and inner 2..3 V. Intersect gives the overlap 5..10, but
        // when one range lies inside the other it returns that inner instance itself. Union spans
        // 0..20. inner.Subtract(low) yields the two pieces of low outside inner, 0..2 and 3..10.
        ValueRange low = new ValueRange(new Range<float>(0, 10), EngineeringUnit.Volts);
        ValueRange high = new ValueRange(new Range<float>(5, 20), EngineeringUnit.Volts);
        ValueRange inner = new ValueRange(new Range<float>(2, 3), EngineeringUnit.Volts);
        ValueRange overlap = low.Intersect(high);
        Assert.Equal(new float[] { 5, 10 }, new[] { overlap.Lower.Number, overlap.Upper.Number });
        Assert.Same(inner, low.Intersect(inner));
        ValueRange union = low.Union(high);
        Assert.Equal(new float[] { 0, 20 }, new[] { union.Lower.Number, union.Upper.Number });
        ValueRange[] outside = inner.Subtract(low);
        Assert.Equal(new float[] { 0, 2, 3, 10 }, new[] { outside[0].Start.Number, outside[0].End.Number, outside[1].Start.Number, outside[1].End.Number });
    }

    /// <summary>
    /// Stub client area for the splitter test. It returns a fixed rectangle and ignores
    /// minimum-size requests.
    /// </summary>
    private class Sized : IClientSized
    {
        public Rectangle Client;
        public void SetMinimumSize(Size size) { }
        public Rectangle GetClientRectangle() { return Client; }
    }

    [Fact]
    public void AnOverlappedUnitLabelMovesBelowTheTopLabelAndHidesWhatItCovers()
    {
        // Two labels 12 high, with tops at 0 and 14. The unit label differs from them only in its
        // last constructor argument.
        AxisLabel top = new AxisLabel("10", 0, new SizeF(20, 12), true, false);
        AxisLabel next = new AxisLabel("8", 0, new SizeF(20, 12), true, false);
        top.SetTop(0);
        next.SetTop(14);
        AxisLabel unit = new AxisLabel("V", 0, new SizeF(20, 12), true, true);
        LabelLayout layout = new LabelLayout();
        // The unit label overlaps, so it is expected to move to 13, one below top's bottom edge at
        // 12. There it covers next at 14..26, IsClear turns false, and Info is expected to hold
        // only top.
        layout.Layout(unit, new System.Collections.ArrayList { top, next });
        Assert.False(layout.IsClear);
        Assert.Equal(13f, unit.Top);
        Assert.Equal(new object[] { top }, layout.Info);
    }

    [Fact]
    public void ABatchOfColourChangesRedrawsOnce()
    {
        // PreferenceStore is a shared singleton. The old grid colour is therefore read first, and
        // the finally block restores it, the thickness and the event subscription.
        PreferenceStore store = PreferenceStore.Instance;
        Color old = store.GetColourPreferences()[ColourPreference.GridLine][0];
        int redraws = 0;
        System.Action count = () => redraws++;
        store.ColourChangeRequest += count;
        ColourConfig config = new ColourConfig();
        try
        {
            // Between BeginBatch and EndBatch, a colour change and a thickness change raise no
            // ColourChangeRequest, and EndBatch raises exactly one. A ColourConfig made before the
            // changes reads the new values afterwards.
            store.BeginBatch();
            store.SetColour(ColourPreference.GridLine, 0, Color.Olive);
            store.SetThickness(LineThicknessPreference.Channel, 3);
            Assert.Equal(0, redraws);
            store.EndBatch();
            Assert.Equal(1, redraws);
            Assert.Equal(Color.Olive.ToArgb(), config.GridColour.ToArgb());
            Assert.Equal(3f, config.LineWidth);
        }
        finally
        {
            store.ColourChangeRequest -= count;
            store.SetColour(ColourPreference.GridLine, 0, old);
            // Thickness goes back to the store's default, not to a value saved beforehand.
            store.SetThickness(LineThicknessPreference.Channel, store.GetDefault(LineThicknessPreference.Channel));
            config.Dispose();
        }
    }

    [Fact]
    public void TheTimeAxisAndItsRulersReadTheCapturesTime()
    {
        // The model comes from a device enumeration with no series filter. The timing assertions
        // below depend on the sample interval of the unit it opens.
        DeviceSelectionManager manager = new DeviceSelectionManager();
        manager.EnumerateDevices(Velbebex.Common.Dal.DeviceSeries.None, null, new Velbebex.Common.Dal.DeviceSeries[0], true);
        DeviceModelSelector models = new DeviceModelSelector(new CaptureWindow2(manager.SelectDevice(null, false, false, null).Open().CreateModel(false), Velbebex.GarraRio.Gui.CaptureWindowType.Scope));
        AppearanceProxy appearance = new AppearanceProxy(Velbebex.GarraRio.ViewType.ScopeView, new GraphStyle("screen", new ColourConfig(), false, false, false), false);
        // These view bounds use a log factoriser, unlike NewGraph's linear one.
        GraphView graph = new GraphView(Graphics.FromImage(new Bitmap(400, 300)), null, appearance, models,
            null, new ViewBounds(new LogAxisFactoriser(), 0, 1, 1, 0), new FixedDigitFormatter(), 100f, true, false);
        graph.SetGraphSize(new Size(400, 300));
        graph.ResizeGraph();
        // One channel on source 0, carrying a 1000-sample result over indices 0..999 that are all
        // zero. Only the sample count and the timing matter to the time axis.
        Channel2 channel = new Channel2(new ChannelSource(0, 0, models.CurrentModel.a(), Color.Red), null, null, null, null);
        Series series = new Series(models, channel, appearance);
        graph.GetAxisSet().AddAxis(series);
        AxisDataRegistry registry = graph.CreateSeriesPainter(null);
        registry.AxisData.Add(series.Id(), series);
        AxisDataRegistry.AddChannelResult(registry, new AcquisitionResult(new ChannelResult(new NonEquidistantArray(new float[1000], EngineeringUnit.Volts), new IndexRange(0, 999), 0), null), channel);
        // 1000 samples at the demo unit's 1.28 µs: sample 500 reads 0.640 (ms), the last label 1.2 or more.
        AxisPresenter time = graph.GetAxisSet().TimeAxis();
        // The layout runs over the plot area's size, and the upper bound 1.28 is the whole
        // capture, 1000 × 1.28 µs, in milliseconds.
        time.Axis.CalculateLayout(time.AxisView, graph.GetAxisLayout().PlotArea().Size, 4);
        Assert.InRange(double.Parse(((AxisLabel)time.Axis.Labels[time.Axis.Labels.Count - 1]).Text), 1.2, 1.28);
        Assert.InRange(double.Parse(graph.Formatter.FormatValue(500)), 0.6395, 0.6405);
    }

    /// <summary>
    /// The Graphics comes from a 10×10 bitmap, but SetGraphSize gives the layout 400×300.
    /// ResizeGraph must follow it before the plot area is read.
    /// </summary>
    private static GraphView NewGraph()
    {
        AppearanceProxy appearance = new AppearanceProxy(Velbebex.GarraRio.ViewType.ScopeView, new GraphStyle("screen", new ColourConfig(), false, false, false), false);
        GraphView graph = new GraphView(Graphics.FromImage(new Bitmap(10, 10)), null, appearance, new DeviceModelSelector(null),
            null, new ViewBounds(new LinearAxisFactoriser(), 0, 1, 1, 0), new FixedDigitFormatter(), 100f, true, false);
        graph.SetGraphSize(new Size(400, 300));
        graph.ResizeGraph();
        return graph;
    }

    /// <summary>
    /// A single left click at x, y with no wheel delta, used for every press and release below.
    /// </summary>
    private static System.Windows.Forms.MouseEventArgs Left(int x, int y)
    {
        return new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, x, y, 0);
    }

    [Fact]
    public void AxisLabelsLieOnThePlotFromTheGraphsPixelOrigins()
    {
        // With span -10 every vertical label row must lie in -500..0 for a 500-high plot. With
        // span 10 every horizontal column must lie in -250..250 for a 500-wide one. Both take
        // their offsets from the graph's pixel origins.
        ViewBounds bounds = new ViewBounds(new LinearAxisFactoriser(), 0, 1, 1, 0);
        AxisView view = new AxisView(bounds, false, new PointScale(72));
        view.Step = 500;
        view.Transform.SetSpan(-10);
        AxisFormatter formatter = new AxisFormatter(bounds.Scale, 4, new FixedDigitFormatter());
        Axis series = new Axis(bounds.Scale, AxisDirection.Vertical, new AxisLabelGenerator(formatter, new AxisLabelFactory(AxisDirection.Vertical, SystemFonts.DefaultFont)), null);
        float[] rows = series.CalculateLayout(view, new SizeF(100, 500), 4);
        Assert.NotEmpty(rows);
        Assert.All(rows, row => Assert.InRange(row, -500f, 0f));
        view.Transform.SetSpan(10);
        Axis time = new Axis(bounds.Scale, AxisDirection.Horizontal, new AxisLabelGenerator(formatter, new AxisLabelFactory(AxisDirection.Horizontal, SystemFonts.DefaultFont)), null);
        float[] columns = time.CalculateLayout(view, new SizeF(500, 100), 4);
        Assert.NotEmpty(columns);
        Assert.All(columns, column => Assert.InRange(column, -250f, 250f));
    }

    [Fact]
    public void AZoomToolPressZoomsTheGraphAndUndoRestoresIt()
    {
        // Controller, plot surface and mouse are wired together, and ChartContext's shared model
        // is set to the controller, then cleared at the end.
        GraphView graph = NewGraph();
        MouseController mouse = new MouseController();
        GraphController controller = new GraphController(null, graph, graph.GetDrawingFactory(), mouse);
        PlotControl plot = new PlotControl();
        graph.AttachLayers(plot, false);
        mouse.SetSelectable(plot);
        mouse.Activate();
        ChartContext.Instance.Model = controller;
        ZoomTools tools = new ZoomTools(mouse);
        tools.SetModel(controller);
        tools.c();
        // After tools.c(), there is a press at (200,150), another press 10 px to the right, and a
        // release there. The x zoom is expected to be 2 after that and back at 1 after tools.g().
        mouse.HandleMouseDown(new MouseEventDetails(Left(200, 150)));
        mouse.HandleMouseDown(new MouseEventDetails(Left(210, 150)));
        mouse.HandleMouseUp(new MouseEventDetails(Left(210, 150)));
        Assert.Equal(2, graph.GetXTransform().Zoom(), 6);
        tools.g();
        Assert.Equal(1, graph.GetXTransform().Zoom(), 6);
        ChartContext.Instance.Model = null;
    }

    /// <summary>The graph's rulers on a plot surface, with the mouse that drags them.</summary>
    private static MouseController RulerMouse(GraphView graph, out MarkerGroup markers)
    {
        // The markers are created and activated before the plot is attached, and the plot goes to
        // the drawing factory and to AttachLayers with true.
        markers = new MarkerGroup(graph);
        markers.Activate();
        PlotControl plot = new PlotControl();
        graph.GetDrawingFactory().a(plot, true);
        graph.AttachLayers(plot, true);
        MouseController mouse = new MouseController();
        mouse.SetSelectable(plot);
        mouse.Activate();
        return mouse;
    }

    [Fact]
    public void ARulerDraggedUpFromItsIndicatorIsPlacedOverTheGraph()
    {
        GraphView graph = NewGraph();
        MarkerGroup markers;
        MouseController mouse = RulerMouse(graph, out markers);
        // The press starts 12 px in from the plot's left on its bottom line. The drag goes 60
        // right and 100 up to land inside the plot, after which the first ruler of the primary
        // pair must hold a value.
        RectangleF area = graph.GetAxisLayout().PlotArea();
        Point indicator = Point.Round(new PointF(area.Left + 12, area.Bottom));
        mouse.HandleMouseDown(new MouseEventDetails(Left(indicator.X, indicator.Y)));
        mouse.HandleMouseDown(new MouseEventDetails(Left(indicator.X + 60, indicator.Y - 100)));
        mouse.HandleMouseUp(new MouseEventDetails(Left(indicator.X + 60, indicator.Y - 100)));
        Assert.True(markers.PrimaryPair.Line1().IsFloatValueSet());
    }

    [Fact]
    public void TwoRulersDroppedApartReadTheirOwnTimesInTheAxisUnits()
    {
        GraphView graph = NewGraph();
        // Time span 1000 across the plot width. Ruler i is picked up 12·i px from the left and
        // dropped at a quarter, then three quarters, of the width. It is expected to read about
        // 250 and 750, within 10 for pixel rounding.
        graph.GetAxisSet().TimeAxisView().Transform.SetSpan(1000);
        MarkerGroup markers;
        MouseController mouse = RulerMouse(graph, out markers);
        RectangleF area = graph.GetAxisLayout().PlotArea();
        for (int i = 1; i <= 2; i++)
        {
            Point indicator = Point.Round(new PointF(area.Left + 12 * i, area.Bottom));
            Point drop = Point.Round(new PointF(area.Left + area.Width * (2 * i - 1) / 4, area.Top + 20));
            mouse.HandleMouseDown(new MouseEventDetails(Left(indicator.X, indicator.Y)));
            mouse.HandleMouseDown(new MouseEventDetails(Left(drop.X, drop.Y)));
            mouse.HandleMouseUp(new MouseEventDetails(Left(drop.X, drop.Y)));
        }
        Assert.InRange(markers.PrimaryPair.Line1().Data(), 240, 260);
        Assert.InRange(markers.PrimaryPair.Line2().Data(), 740, 760);
        // After a render, the second ruler's value of about 750 is expected to format as about
        // 0.75, a thousandth of it.
        graph.Render(Graphics.FromImage(new Bitmap(400, 300)));
        Assert.InRange(double.Parse(markers.PrimaryPair.Line2().FormatBestPrecision()), 0.74, 0.76);
    }

    [Fact]
    public void TheScopePropertiesBoxLaysOutItsCaptionedRows()
    {
        using (ScopePropertiesBox box = new ScopePropertiesBox())
        {
            // After a sample rate is set, the box's preferred height must exceed 40, so its
            // captioned rows count toward its size.
            box.SetSampleRate("1 MS/s");
            Assert.True(box.GetPreferredSize(Size.Empty).Height > 40);
        }
    }

    /// <summary>
    /// Connect Device's path: a window opened in place of the last one is the one the properties show.
    /// </summary>
    [Fact]
    public void ThePropertiesShowTheSettingsOfTheWindowOpenedLast()
    {
        DeviceSelectionManager devices = new DeviceSelectionManager();
        devices.EnumerateDevices(Velbebex.Common.Dal.DeviceSeries.None, null, new Velbebex.Common.Dal.DeviceSeries[0], true);
        IDeviceModel model = devices.SelectDevice(null, false, false, null).Open().CreateModel(false);
        InterfaceManager manager = new InterfaceManager(null);
        ScopePropertiesController properties = new ScopePropertiesController(manager);
        using (ScopePropertiesBox box = new ScopePropertiesBox())
        {
            properties.SetView(box);
            // Two capture windows are added on the same model, at 1000 and then 2000 samples.
            // DocumentChanged after each add makes the properties follow the newest window.
            foreach (int count in new[] { 1000, 2000 })
            {
                model.SamplingConfig.ConfigureNumSamples(count);
                manager.Add(new CaptureWindow(model, Velbebex.GarraRio.Gui.CaptureWindowType.Scope, null, manager, null, new CaptureTests.NoProgress()));
                properties.DocumentChanged();
            }
            // numSamplesLbl is private, so its text is read through reflection and must show the
            // second window's 2000.
            Assert.Equal("2000", ((System.Windows.Forms.Label)typeof(ScopePropertiesBox).GetField("numSamplesLbl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box)).Text);
        }
    }

    /// <summary>
    /// File, Open: the file's window is stopped, so no capture comes to draw a range picked on the toolbar; the pick itself redraws A's axis at ±2 V.
    /// </summary>
    [Fact]
    public void ARangePickedInAnOpenedFilesWindowRescalesThatChannelsAxis()
    {
        string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid() + ".psdata");
        // A two-channel data file with two samples: channel A holds 1 and -1, and channel B holds
        // zeros.
        FileTests.WriteDataFile(file, new CaptureData(new[] { new float[] { 1f, -1f }, new float[] { 0f, 0f } }, 2, DataRequestType.Block, new IndexRange(0, 2), 1, System.DateTime.Now));
        using (DropHostForm form = FileTests.ShowMainWindow())
        {
            form.InterfaceManager.lmy(file);
            IDocumentWindow window = form.InterfaceManager.ActiveWindow;
            AxisSet axes = ((GraphView2)window.CurrentViewportChild).GetData().GetAxisSet();
            // The view takes its series when the capture is drawn.
            System.Func<double> spanOfA = () => System.Linq.Enumerable.Sum(axes.AllSeries(), series => series.SourceIndex() == 0 ? axes.ViewFor(series).Transform.Span : 0);
            // The opened file's A axis must first reach span -40. Picking ±2 V in the toolbar's
            // second item must then bring it to -4 with no new capture.
            Assert.True(FileTests.WaitFor(() => spanOfA() == -40));
            using (System.Windows.Forms.ToolStrip strip = new System.Windows.Forms.ToolStrip())
            {
                new ChannelTools(strip).SetModel(window);
                System.Windows.Forms.ToolStripComboBox range = (System.Windows.Forms.ToolStripComboBox)strip.Items[1];
                range.SelectedIndex = range.Items.IndexOf("±2 V");
            }
            Assert.True(FileTests.WaitFor(() => spanOfA() == -4));
            form.Close();
        }
        System.IO.File.Delete(file);
    }
}
