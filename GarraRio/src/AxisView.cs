/// <summary>
/// AxisView's construction and release.
/// </summary>
internal partial class AxisView
{
	private readonly PointScale pointScale;

	public AxisView(ViewBounds bounds, bool useCursor, PointScale pointScale)
	{
		this.bounds = bounds;
		this.useCursor = useCursor;
		this.pointScale = pointScale;
		axisTransform = new AxisTransform();
		bounds.AddChanged(delegate { MarkDirty(); });
	}

	public VisibleRange VisibleRange
	{
		get
		{
			// Step is in points; the pixels count from the plot's centre for time, up from its bottom for a series (negative span).
			double length = pointScale.FromAxisUnits(Step);
			double start = Transform.Span < 0 ? -length : -length / 2;
			return new VisibleRange(ValueToPosition(start), ValueToPosition(start + length), Bounds.Scale.Base);
		}
	}

	public void SetPlotArea(AxisRowView view, float width)
	{
		Step = (float)pointScale.ToAxisUnits(width);
		SetGraphTransform(view.Transform());
	}

	/// <summary>
	/// Takes the zoom and the offset (percent, as the axis transform keeps it) of the graph's transform.
	/// </summary>
	public void SetGraphTransform(GraphTransform transform)
	{
		Zoom = transform.Zoom();
		Offset = transform.Offset();
	}

	private GraphTransform verticalTransform;

	/// <summary>
	/// A series' view takes the graph's vertical zoom and offset (percent of the plot, from its
	/// centre) over its own.
	/// </summary>
	public void SetVerticalTransform(GraphTransform transform)
	{
		verticalTransform = transform;
	}

	/// <summary>
	/// A point of the plot (up from its bottom) as the series' own transform sees it.
	/// </summary>
	private double FromGraph(double points)
	{
		if (verticalTransform == null)
		{
			return points;
		}
		double centre = -Step / 2d;
		return centre + (points - centre) / verticalTransform.Zoom() - verticalTransform.Offset() * Step / 100d;
	}

	private double ToGraph(double points)
	{
		if (verticalTransform == null)
		{
			return points;
		}
		double centre = -Step / 2d;
		return centre + (points - centre + verticalTransform.Offset() * Step / 100d) * verticalTransform.Zoom();
	}

	private double GraphZoom
	{
		get { return verticalTransform == null ? 1d : verticalTransform.Zoom(); }
	}

	private double labelScale = 1;

	/// <summary>
	/// What one axis value is in the unit its labels and rulers read: the time axis counts samples and reads seconds.
	/// </summary>
	public double LabelScale
	{
		get { return labelScale; }
		set
		{
			if (labelScale != value)
			{
				labelScale = value;
				MarkDirty();
			}
		}
	}

	public void Dispose()
	{
		axisTransform = null;
	}
}
