/// <summary>
/// GraphView's construction and release.
/// </summary>
internal partial class GraphView
{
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
	/// The graphics the graph draws on: its host's sprite store's.
	/// </summary>
	public System.Drawing.Graphics Graphics()
	{
		return host.SpriteStore.CompatGraphics;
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

	public bool IsResizePending()
	{
		return layoutPending;
	}

	public void Dispose()
	{
		seriesRegistry.Dispose();
	}

	private GraphView2 owner;
	private readonly GraphTransform yTransform;
	private readonly DrawingFactory drawingFactory;
	private readonly PlotFrame plotArea = new PlotFrame();
}
