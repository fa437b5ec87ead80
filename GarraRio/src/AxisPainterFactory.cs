internal partial class AxisPainterFactory
{
	private readonly AxisSet axisSet;
	private readonly UpdateScope graphRedraw;
	private readonly GraphTransform yTransform;

	public AxisPainterFactory(AxisSet axisSet, UpdateScope graphRedraw, GraphTransform yTransform)
	{
		this.axisSet = axisSet;
		this.graphRedraw = graphRedraw;
		this.yTransform = yTransform;
	}

	/// <summary>
	/// Builds a panner through the renderer the axis set holds for this series, passing this
	/// factory's redraw scope and vertical transform. A series without a renderer yields null.
	/// </summary>
	public AxisPanner PaintFor(Series axisData)
	{
		AxisPresenter renderer = axisSet.FindRenderer(axisData);
		if (renderer != null)
		{
			return renderer.CreatePainter(graphRedraw, yTransform);
		}
		return null;
	}
}
