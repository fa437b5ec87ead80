using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// The plot area of a graph: its bounds, colours and the grid lines (offsets from the left edge).
/// </summary>
internal class PlotFrame
{
	private RectangleF bounds;
	private PlotColours colours;
	private float[] gridLines = new float[0];

	public void SetColours(PlotColours value)
	{
		colours = value;
	}

	public void SetBounds(RectangleF value)
	{
		bounds = value;
	}

	public RectangleF Bounds()
	{
		return bounds;
	}

	public void SetGridLines(float[] positions)
	{
		gridLines = positions ?? new float[0];
	}

	/// <summary>
	/// Drops the grid lines that fall outside the plot width after a layout change.
	/// </summary>
	public void Update()
	{
		List<float> inside = new List<float>();
		foreach (float line in gridLines)
		{
			if (line >= 0f && line <= bounds.Width)
			{
				inside.Add(line);
			}
		}
		gridLines = inside.ToArray();
	}
}
