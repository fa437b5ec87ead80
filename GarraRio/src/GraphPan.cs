using System;
using System.Drawing;

/// <summary>
/// Pans the graph by a mouse drag: the drag in pixels becomes an offset of the X and Y graph
/// transforms in percent of the plot, at their zoom.
/// </summary>
internal class GraphPan
{
	private readonly GraphTransform yTransform;
	private readonly GraphTransform xTransform;
	private readonly SizeF plotSize;

	public GraphPan(GraphTransform yTransform, GraphTransform xTransform, SizeF plotSize)
	{
		this.yTransform = yTransform;
		this.xTransform = xTransform;
		this.plotSize = plotSize;
	}

	public void MoveBy(SizeF offset)
	{
		Move(xTransform, offset.Width, plotSize.Width);
		Move(yTransform, offset.Height, plotSize.Height);
	}

	/// <summary>
	/// An offset within 2 pixels of a division (a tenth of the plot) is moved onto it.
	/// </summary>
	public void Snap()
	{
		Snap(xTransform, plotSize.Width);
		Snap(yTransform, plotSize.Height);
	}

	private static void Move(GraphTransform transform, float pixels, float length)
	{
		if (length > 0f)
		{
			transform.SetOffset(transform.Offset() + pixels / length * 100d / transform.Zoom());
		}
	}

	private static void Snap(GraphTransform transform, float length)
	{
		double snapped = Math.Round(transform.Offset() / 10d) * 10d;
		if (Math.Abs(snapped - transform.Offset()) * transform.Zoom() * length / 100d <= 2d)
		{
			transform.SetOffset(snapped);
		}
	}
}
