/*
 * Builds viewport children by view type. CreateViewportChild first chooses a display name,
 * auto-numbering unnamed scope, spectrum and persistence views from static per-type counters. It
 * then sends scope, persistence and XY views to SetupGenericView, spectrum views to
 * SetupSpectrumView, and creates web views directly. Both setup paths wrap the shared capture
 * window in a new DeviceModelSelector and pass it, with an axis factoriser, a formatter and a
 * transform registry, to SetViewType. The constructor creates one measurement store and one
 * histogram collection for each factory instance. ViewportState only gathers the parts of a built
 * view.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velbebex.Common;
using Velbebex.GarraRio;
using Velbebex.GarraRio.Gui;
using Velbebex.GarraRio.Properties;

internal partial class ViewportFactory : IViewportChildFactory
{
    /// <summary>
    /// GetViewName and GetViewDescription read DefaultName and MenuName from this table. The
    /// dictionary indexer throws KeyNotFoundException for any view type not added in the static
    /// constructor.
    /// </summary>
    private static readonly Dictionary<ViewType, NamePair> ViewDescriptionsByViewType;
    /// <summary>
    /// These counters are static, so every factory instance shares the numbering. Only scope,
    /// spectrum and persistence views have entries.
    /// </summary>
    private static readonly Dictionary<ViewType, int> ViewTypes;
    /// <summary>
    /// A single MouseController created once in the static constructor and shared by all instances.
    /// </summary>
    internal static readonly MouseController SharedMouseController;
    private readonly CaptureWindow2 _modelAdapterFactory;
    private readonly ChannelRepository _viewportTabStore;
    private string _viewName;
    private readonly BufferSynchroniser _synchroniser;
    private readonly SpectrumSettings _spectrumFeatures;
    private readonly PersistanceConfig _persistanceFeatures;
    private readonly MeasurementStore _measurementStore;
    private readonly HistogramCollection _histogramCollection;
    private readonly GarraRioGraphAppearanceFactory _markersGraphFactory;
    private readonly ITransformRegistry _viewDataTransformFactory;
    private readonly ITransformRegistry _spectrumViewDataTransformFactory;
    private readonly TestDataStore _testRun;
    private readonly DataDispatcher _captureDataHandler;
    private readonly ContextMenuStrip _graphContextMenuStrip;

    #region Static

    static ViewportFactory()
    {
        SharedMouseController = new MouseController();

        ViewTypes = new Dictionary<ViewType, int>();
        ViewTypes[ViewType.ScopeView] = 0;
        ViewTypes[ViewType.SpectrumView] = 0;
        ViewTypes[ViewType.PersistanceView] = 0;

        ViewDescriptionsByViewType = new Dictionary<ViewType, NamePair>();
        ViewDescriptionsByViewType.Add(ViewType.ScopeView, new NamePair(Resources.timebaseIcon, Resources.timebaseTip));
        ViewDescriptionsByViewType.Add(ViewType.SpectrumView, new NamePair(Resources.spectrumIcon, Resources.spectrumTip));
        ViewDescriptionsByViewType.Add(ViewType.PersistanceView, new NamePair(Resources.persistanceTip, Resources.persistanceTip));
        ViewDescriptionsByViewType.Add(ViewType.XY, new NamePair(Resources.xyTip, Resources.xyTip));
        ViewDescriptionsByViewType.Add(ViewType.WebBrowser, new NamePair("WebBrowser", "Web Browser"));
    }

    #endregion

    internal ViewportFactory(
        CaptureWindow2 deviceModelAdapters,
        ChannelRepository vcRepository,
        BufferSynchroniser synchroniser,        
        SpectrumSettings spectrumConfig,
        PersistanceConfig persistanceConfig,
        GarraRioGraphAppearanceFactory graphAppearanceFactory,
        ITransformRegistry scopeViewDataTransformFactory,
        ITransformRegistry spectrumViewDataTransformFactory,
        TestDataStore testStore,
        DataDispatcher captureDataHandler,
        ContextMenuStrip contextMenuStrip)
    {
        _modelAdapterFactory = deviceModelAdapters;
        _graphContextMenuStrip = contextMenuStrip;
        _testRun = testStore;
        _captureDataHandler = captureDataHandler;
        _viewportTabStore = vcRepository;
        _spectrumViewDataTransformFactory = spectrumViewDataTransformFactory;
        _viewDataTransformFactory = scopeViewDataTransformFactory;
        _persistanceFeatures = persistanceConfig;
        _synchroniser = synchroniser;
        _spectrumFeatures = spectrumConfig;
        _markersGraphFactory = graphAppearanceFactory;
        _measurementStore = new MeasurementStore(_modelAdapterFactory, MeasurementStoreController.MaximumBufferSize.Value);
        // The histogram collection is built over the measurement store created just above, so both
        // work on the same data.
        _histogramCollection = new HistogramCollection(100, _measurementStore);
    }

    public ScopeViewBase CreateViewportChild(ViewType viewType, ViewportManager parent, string name, bool addDeviceChannels)
    {
        IIoControl adornmentControl;
        MeasurementManager measurementStore;

        // Auto-naming applies only when the name is empty and the type has a counter. For example,
        // the first unnamed scope view raises the counter to 1 and is named GetViewName(ScopeView)
        // followed by " 1". XY and web views given an empty name keep it empty.
        if (name == string.Empty && ViewTypes.ContainsKey(viewType))
        {
            ViewTypes[viewType]++;
            // The counter is increased before the view is built, so a number is used up even if
            // building fails.
            _viewName = GetViewName(viewType) + " " + ViewTypes[viewType];
        }
        else
        {
            _viewName = name;
        }

        // The out values from the setup methods are not used here.
        switch (viewType)
        {
            case ViewType.ScopeView:
            case ViewType.PersistanceView:
            case ViewType.XY:
                return SetupGenericView(out adornmentControl, out measurementStore, viewType, addDeviceChannels, parent);
            case ViewType.SpectrumView:
                return SetupSpectrumView(out adornmentControl, out measurementStore, addDeviceChannels, parent);
            case ViewType.WebBrowser:
                return new WebBrowserView();
            default:
                // Any view type not listed above throws instead of returning null.
                throw new NotImplementedException("The ViewType: " + viewType + " has not been implemented in this method");
        }
    }

    /// <summary>
    /// Builds two graphs from the same model adapter, each with its own cursor list box. The second
    /// graph receives the first one's MSO store. Whether the graphs are time-domain depends on the
    /// capture window's type, not on the requested view type.
    /// </summary>
    private GraphView2 SetupGenericView(out IIoControl adornmentControl, out MeasurementManager measurementStore, ViewType viewType, bool addDeviceChannels, ViewportManager viewport)
    {
        var modelAdapter = new DeviceModelSelector(_modelAdapterFactory);
        var spectrumFeaturesListBox = new CursorListBox();
        var genericFeaturesListBox = new CursorListBox();
        bool isTimeDomain = _modelAdapterFactory.GetWindowType() != CaptureWindowType.Spectrum;
        var genericView = SetViewType(modelAdapter, out adornmentControl, out measurementStore, isTimeDomain, new LogAxisFactoriser(), new FixedDigitFormatter(), _viewDataTransformFactory, viewType, genericFeaturesListBox, addDeviceChannels, viewport);
        GraphView2 spectrumGraph = null;
        spectrumGraph = SetViewType(modelAdapter, isTimeDomain, new LogAxisFactoriser(), new FixedDigitFormatter(), _viewDataTransformFactory, viewType, spectrumFeaturesListBox, addDeviceChannels, viewport, genericView.MSOStore);
        
        // The MSO store is pointed at the second graph only when the first graph has one.
        if (genericView.MSOStore != null)
        {
            genericView.MSOStore.SetDisplaySpectrumGraph(spectrumGraph);
        }
        if (spectrumGraph != null)
        {
            // The two graphs are linked both ways, as siblings and through axis-link bindings,
            // each binding keyed on its own graph's live display flag.
            genericView.SetSiblingGraph(spectrumGraph);
            spectrumGraph.SetSiblingGraph(genericView);
            genericView.GetMarkers().GetAxisLink().AddBinding(genericView.GetData().GetLiveDisplayEnabled(), spectrumGraph.GetMarkers().GetAxisLink());
            spectrumGraph.GetMarkers().GetAxisLink().AddBinding(spectrumGraph.GetData().GetLiveDisplayEnabled(), genericView.GetMarkers().GetAxisLink());
            AddDigitalSection(genericView, spectrumGraph);
        }

        // Event handlers are attached only to the first graph, which is also the one returned.
        SetupEventHandlers(genericFeaturesListBox, modelAdapter, _modelAdapterFactory, genericView);
        if (viewType == ViewType.PersistanceView)
        {
            genericView.GetData().Persistance = _persistanceFeatures;
        }

        if (viewType == ViewType.XY)
        {
            // Selects the first available channel, so an XY view needs at least one channel to
            // exist.
            genericView.ViewChannelStore.SetSelectedChannel(genericView.ViewChannelStore.GetAvailableChannels()[0]);
        }

        return genericView;
    }

    private GraphView2 SetupSpectrumView(out IIoControl adornmentControl, out MeasurementManager measurementStore, bool addDeviceChannels, ViewportManager viewport)
    {
        var modelAdapter = new DeviceModelSelector(_modelAdapterFactory);
        var spectrumFeaturesListBox = new CursorListBox();
        // Spectrum views are never time-domain. They use a linear axis factoriser, a hash-pattern
        // formatter and the spectrum transform registry, and get no marker handlers.
        GraphView2 graph = SetViewType(modelAdapter, out adornmentControl, out measurementStore, false, new LinearAxisFactoriser(), new HashPatternFormatter(), _spectrumViewDataTransformFactory, ViewType.SpectrumView, spectrumFeaturesListBox, addDeviceChannels, viewport);
        graph.GetData().Spectrum = _spectrumFeatures;
        return graph;
    }

    private static void SetupEventHandlers(CursorListBox genericFeaturesListBox, DeviceModelSelector modelAdapter, CaptureWindow2 captureWindow, GraphView2 genericGraph)
    {
        // Markers and the marker state writer are set up only when live display is off; otherwise
        // the graph's display mode is left as it is.
        if (!genericGraph.GetData().GetLiveDisplayEnabled())
        {
            // The return value of Create is not kept.
            MarkerController.Create(genericFeaturesListBox, captureWindow, genericGraph);
            MarkerStateWriter markerStateWriter = new MarkerStateWriter(genericFeaturesListBox, genericGraph, modelAdapter);
            genericGraph.SetDisplayMode(markerStateWriter);
        }
    }

    public static string GetViewName(ViewType viewType)
    {
        return ViewDescriptionsByViewType[viewType].DefaultName();
    }

    public static string GetViewDescription(ViewType viewType)
    {
        return ViewDescriptionsByViewType[viewType].MenuName();
    }
}

internal class ViewportState : IIoControl
{
    private readonly MarkerGroup _markersModel;
    private readonly ChannelManager _viewChannelStore;
    private readonly MeasurementManager _measurementStore;
    private readonly ChannelStore _serialDecodingStore;
    private readonly MsoStore _tstStore;
    private readonly AxisSet _axis;
    private readonly GraphView _graph;

    public ViewportState(
        MarkerGroup markersModel,
        ChannelManager viewChannelStore,
        MeasurementManager measurementStore,
        ChannelStore serialDecodingStore,
        MsoStore msoStore,
        GraphView graph)
    {
        _markersModel = markersModel;
        _viewChannelStore = viewChannelStore;
        _measurementStore = measurementStore;
        _serialDecodingStore = serialDecodingStore;
        _tstStore = msoStore;
        // The axis set is read once here, so this state keeps the axes the graph had at
        // construction.
        _axis = graph.GetAxisSet();
        _graph = graph;
    }
}
