using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velbebex.GarraRio;

/// <summary>
/// The views' graphs: each over its own channels, graph model, scope control, rulers and
/// measurements.
/// </summary>
internal partial class ViewportFactory
{
    private const float MaxZoom = 100f;

    /// <summary>
    /// Builds a view's main graph; adornmentControl is its state and measurementStore the manager
    /// of its measurements, which measure again whenever the rulers move.
    /// </summary>
    private GraphView2 SetViewType(DeviceModelSelector modelAdapter, out IIoControl adornmentControl, out MeasurementManager measurementStore, bool isTimeDomain, AxisFactoriser scale, INumberFormatter formatter, ITransformRegistry transforms, ViewType viewType, CursorListBox featuresListBox, bool addDeviceChannels, ViewportManager viewport)
    {
        ChannelManager channels = new ChannelManager(_viewportTabStore, modelAdapter, transforms, addDeviceChannels, viewport, _testRun);
        ViewBounds bounds = new ViewBounds(scale, 0, 1, 1, 0);
        AppearanceProxy appearance = new AppearanceProxy(viewType, new GraphStyle("screen", new ColourConfig(), false, false, false), false);
        GraphView graph = new GraphView(Graphics.FromImage(new Bitmap(1, 1)), null, appearance, modelAdapter, channels, bounds, formatter, MaxZoom, isTimeDomain, false);
        // The device's logic analyser ports are the view's digital channels, in its MSO store.
        MsoStore msoStore = viewType == ViewType.SpectrumView || channels.GetDeviceChannels().Count == 0 ? null : new MsoStore(channels.GetDeviceChannels().Select(port => (IChannelSource)channels.GetChannelScope(port)));
        graph.SetViewSettings(msoStore);
        MarkerGroup markers = new MarkerGroup(graph);
        markers.Activate();
        MeasurementManager manager = new MeasurementManager(markers, _synchroniser, _measurementStore, _histogramCollection, modelAdapter, channels, _testRun, false);
        markers.AddChangedHandler(delegate { manager.QueueMeasurements(); });
        MeasurementView measurementView = new MeasurementView(manager, channels);
        if (viewType == ViewType.SpectrumView)
        {
            measurementView.GetLayout().SetViewType(ViewType.SpectrumView);
        }
        ChannelStore serialDecoding = new ChannelStore(channels);
        adornmentControl = new ViewportState(markers, channels, manager, serialDecoding, msoStore, graph);
        measurementStore = manager;
        ScopeControl scopeControl = new ScopeControl(graph, graph.GetDrawingFactory(), SharedMouseController, _graphContextMenuStrip);
        graph.AttachLayers((PlotSurfaceBase)scopeControl.GraphicObjectSelectable, true);
        GraphView2 view = new GraphView2(viewType, _viewName, graph, bounds, scopeControl, channels, modelAdapter, markers, measurementView, serialDecoding, appearance, adornmentControl);
        measurementView.ApplyLayout(view);
        serialDecoding.Device = modelAdapter;
        ViewportHost2 packetTables = new ViewportHost2(serialDecoding);
        packetTables.SetContent(view);
        packetTables.AddControl(scopeControl, false);
        _captureDataHandler.AddReceiver(new DecodingFrameHandler(view, _synchroniser));
        return view;
    }

    /// <summary>
    /// Shows the digital graph in the main graph's MSO section: a pane under the analog traces (a
    /// SectionController over the MSO store) that holds the digital graph as its item.
    /// </summary>
    private static void AddDigitalSection(GraphView2 view, GraphView2 digital)
    {
        SectionController section = new SectionController(view.MSOStore);
        section.ShowContent(view.GetScopeControl(), true);
        section.AttachTo(view);
        ItemPanel item = new ItemPanel();
        item.AskedHeight = 240;
        digital.Dock = DockStyle.Fill;
        item.Controls.Add(digital);
        UpperSection upper = (UpperSection)section.View;
        upper.AddItem(item);
        // Docked from the back: the other panes at the bottom, then the MSO pane and its splitter,
        // and the analog traces fill what is left.
        upper.Pane.BringToFront();
        view.Controls["MSOSplitter"].BringToFront();
        view.GetScopeControl().BringToFront();
        view.Disposed += delegate { section.Dispose(); };
    }

    /// <summary>
    /// Builds the digital graph beside a main graph, sharing its time axis and drawing the channels
    /// of its MSO store; null when the main graph has no MSO store.
    /// </summary>
    private GraphView2 SetViewType(DeviceModelSelector modelAdapter, bool isTimeDomain, AxisFactoriser scale, INumberFormatter formatter, ITransformRegistry transforms, ViewType viewType, CursorListBox featuresListBox, bool addDeviceChannels, ViewportManager viewport, MsoStore msoStore)
    {
        if (msoStore == null)
        {
            return null;
        }
        ChannelManager channels = new ChannelManager(_viewportTabStore, modelAdapter, transforms, addDeviceChannels, viewport, _testRun);
        ViewBounds bounds = new ViewBounds(scale, 0, 1, 1, 0);
        AppearanceProxy appearance = new AppearanceProxy(viewType, new GraphStyle("screen", new ColourConfig(), false, false, false), false);
        GraphView graph = new GraphView(Graphics.FromImage(new Bitmap(1, 1)), null, appearance, modelAdapter, channels, bounds, formatter, MaxZoom, isTimeDomain, true);
        graph.SetViewSettings(msoStore);
        MarkerGroup markers = new MarkerGroup(graph);
        ChannelStore serialDecoding = new ChannelStore(channels);
        ScopeControl scopeControl = new ScopeControl(graph, graph.GetDrawingFactory(), SharedMouseController, _graphContextMenuStrip);
        return new GraphView2(viewType, _viewName, graph, bounds, scopeControl, channels, modelAdapter, markers, null, serialDecoding, appearance, new ViewportState(markers, channels, null, serialDecoding, msoStore, graph));
    }
}
