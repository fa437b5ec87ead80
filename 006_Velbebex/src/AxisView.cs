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
		get { return new VisibleRange(ValueToPosition(0d), ValueToPosition(Step), Bounds.Scale.Base); }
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

	public void Dispose()
	{
		axisTransform = null;
	}
}
