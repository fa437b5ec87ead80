using System.Drawing;

/// <summary>
/// A graph's drawing surface, and the host its drawn elements (markers, handles, tooltips) reach
/// through IGraphHost: the graph's transforms, plot area, formatter, axes and drawing.
/// </summary>
internal class DrawingFactory : GraphSurface, IGraphHost
{
	private readonly GraphView graph;
	private readonly IGraphicsHost spriteStore;

	public DrawingFactory(GraphView graph, IGraphicsHost spriteStore)
	{
		this.graph = graph;
		this.spriteStore = spriteStore;
	}

	private Bitmap backBuffer;

	public override void a(PlotSurfaceBase surface)
	{
		Size size = surface.ClientSize;
		if (size.Width < 1 || size.Height < 1)
		{
			return;
		}
		lock (PlotControl.DrawLock)
		{
			if (backBuffer == null || backBuffer.Size != size)
			{
				if (backBuffer != null)
				{
					backBuffer.Dispose();
				}
				backBuffer = BitmapFactory.CreateCompatibleBitmap(size);
			}
			using (Graphics graphics = Graphics.FromImage(backBuffer))
			{
				graph.Render(graphics);
			}
		}
	}

	/// <summary>
	/// The last rendered picture of the graph (null before the first render).
	/// </summary>
	public Bitmap d()
	{
		return backBuffer;
	}

	public void RequestDisplayUpdate()
	{
		graph.Redraw();
	}

	/// <summary>
	/// Null when the series has no axis in the graph. Its pixels count up from the plot's bottom (the
	/// series span is negative), the time axis' from the plot's centre (the middle of its span).
	/// </summary>
	public AxisTransform2 GetPointTransformFor(Series axisData)
	{
		AxisView view = graph.GetAxisSet().ViewFor(axisData);
		return view == null ? null : new AxisTransform2(InnerArea.Bottom, view);
	}

	public AxisTransform2 GetHorizontalTransform()
	{
		return new AxisTransform2(InnerArea.Left + InnerArea.Width / 2f, graph.GetAxisSet().TimeAxisView());
	}

	public Rectangle InnerArea
	{
		get { return Rectangle.Round(graph.PlotBounds); }
	}

	public AxisLabelFormatter Formatter
	{
		get { return graph.Formatter; }
	}

	public IGraphicsHost SpriteStore
	{
		get { return spriteStore; }
	}

	public AxisSet AxisSet
	{
		get { return graph.GetAxisSet(); }
	}

	public AxisLayout AxisLayout
	{
		get { return graph.GetAxisLayout(); }
	}

	/// <summary>
	/// A series' axis is shown when the layout gave it a slot.
	/// </summary>
	public bool IsVerticalAxisVisible(Series axisData)
	{
		return graph.GetSeriesIndex(axisData) >= 0;
	}
}
