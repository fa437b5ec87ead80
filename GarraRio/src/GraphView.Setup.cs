/// <summary>
/// GraphView's construction and release.
/// </summary>
internal partial class GraphView
{
	/// <summary>
	/// A graph drawn with the given graphics on its drawing factory (also its elements' host), over
	/// the view bounds (whose scale is the axes' factoriser). A graph sharing its sibling's time axis
	/// shows a single axis column.
	/// </summary>
	public GraphView(System.Drawing.Graphics graphics, ChartBase chart, AppearanceProxy appearance, DeviceModelSelector deviceModel,
		ChannelManager channels, ViewBounds bounds, INumberFormatter numberFormatter, float maxZoom, bool isTimeDomain, bool sharedAxis)
	{
		drawingFactory = new DrawingFactory(this, new BitmapFactory(appearance, graphics));
		surface = drawingFactory;
		host = drawingFactory;
		this.chart = chart;
		this.appearance = appearance;
		this.deviceModel = deviceModel;
		this.isTimeDomain = isTimeDomain;
		this.sharedAxis = sharedAxis;
		viewBounds = bounds;
		maxXZoom = maxZoom;
		maxYZoom = maxZoom;
		seriesById = new System.Collections.Generic.Dictionary<System.Guid, Series>();
		seriesRegistry = new SeriesRegistry();
		yTransform = new GraphTransform(true);
		axisLayout = new AxisLayout(appearance, new GraphRenderOptions(appearance, channels, true), seriesById, true);
		axisRowRenderer = axisLayout.XAxisRow();
		PointScale pointScale = new PointScale(Graphics().DpiY);
		AxisLabelFactory labelFactory = new AxisLabelFactory(AxisDirection.Vertical, System.Windows.Forms.Control.DefaultFont);
		UnitChangeNotifier units = new UnitChangeNotifier();
		AxisPresenter timeAxis = new AxisPresenter(null, bounds.Scale, numberFormatter, bounds, pointScale, new AxisLabelFactory(AxisDirection.Horizontal, System.Windows.Forms.Control.DefaultFont), units, appearance, this);
		axisSet = new AxisSet(timeAxis, bounds.Scale, numberFormatter, bounds, pointScale, labelFactory, units, appearance, this);
		labelFormatter = new AxisLabelFormatter(axisSet);
		updateScope = new UpdateScope(this, GetXTransform(), yTransform);
		axisPainters = new AxisPainterFactory(axisSet, updateScope, yTransform);
		viewBounds.AddChanged(SyncSiblingView);
		ApplyStyle();
	}

	/// <summary>
	/// True for a time-domain graph (scope, persistence), false for a spectrum.
	/// </summary>
	public bool IsTimeAxisInstance()
	{
		return isTimeDomain;
	}

	/// <summary>
	/// The digital sub-view is the graph that shares its analog sibling's time axis.
	/// </summary>
	public bool IsDigital()
	{
		return sharedAxis;
	}

	/// <summary>
	/// The series given are drawn from their render states at the next paint.
	/// </summary>
	public void SetDrawables(System.Collections.Generic.Dictionary<System.Guid, Series> seriesMap, System.Collections.Generic.IEnumerable<Series> drawables)
	{
		foreach (Series series in drawables)
		{
			seriesRegistry.Add(series);
		}
		MarkDirty();
		Redraw();
	}

	/// <summary>
	/// A persistence view's settings, over which its series' renderers are made.
	/// </summary>
	public PersistanceConfig Persistance { get; set; }

	/// <summary>
	/// A spectrum view's settings, whose band its frequency axis spans.
	/// </summary>
	public SpectrumSettings Spectrum { get; set; }

	public GraphSurface Surface
	{
		get { return surface; }
	}

	public IGraphHost Host
	{
		get { return host; }
	}

	public AxisLabelFormatter Formatter
	{
		get { return labelFormatter; }
	}

	public AppearanceProxy LabelStyles
	{
		get { return appearance; }
	}

	public System.Drawing.RectangleF PlotBounds
	{
		get { return plotArea.Bounds(); }
	}

	/// <summary>
	/// The graphics the graph draws on: the back buffer while rendering, else its host's sprite store's.
	/// </summary>
	public System.Drawing.Graphics Graphics()
	{
		return renderTarget ?? host.SpriteStore.CompatGraphics;
	}

	/// <summary>
	/// Marks scale with the drawing resolution (1 on a 96 dpi screen).
	/// </summary>
	public float PlotScale
	{
		get { return Graphics().DpiX / 96f; }
	}

	public GraphRenderOptions Options()
	{
		return axisLayout.RenderOptions();
	}

	/// <summary>
	/// Ready to draw once its surface is bound to a plot control.
	/// </summary>
	public bool IsReady()
	{
		return surface.a();
	}

	public bool IsResizePending()
	{
		return layoutPending;
	}

	public void Dispose()
	{
		seriesRegistry.Dispose();
	}

	private GraphView2 owner;
	private readonly bool isTimeDomain;
	private readonly GraphTransform yTransform;
	private readonly DrawingFactory drawingFactory;
	private readonly PlotFrame plotArea = new PlotFrame();
}
