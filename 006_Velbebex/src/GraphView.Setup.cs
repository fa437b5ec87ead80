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
