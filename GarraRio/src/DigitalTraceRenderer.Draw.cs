/*
 * Gathers the inputs that have bit arrays and gives each an equal-height band, drawing it as a
 * stepped line with its label. Nothing is drawn when there are no rows or the range ends at or
 * before its start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// DigitalTraceRenderer's drawing: each digital channel of the group as a high/low line in a row
/// of its own, over the graph's time transform, named D and its input number.
/// </summary>
internal partial class DigitalTraceRenderer
{
	private readonly int _maxXPixelsReached;

	public void Draw(GraphView graph, Series axisData)
	{
		_graph = graph;
		_transform = graph.Host.GetHorizontalTransform();
		List<BitArray> rows = new List<BitArray>();
		List<string> names = new List<string>();
		for (int input = 0; input < _bitArrayValues.Length; input++)
		{
			if (_bitArrayValues[input] != null)
			{
				rows.Add(_bitArrayValues[input]);
				names.Add("D" + input);
			}
		}
		// The visible maximum is capped one below the furthest pixel reached: a maximum of 500
		// with 300 reached gives 299.
		int last = Math.Min(_visibleRange.Maximum, _maxXPixelsReached - 1);
		if (rows.Count == 0 || last <= _visibleRange.Minimum)
		{
			return;
		}
		Graphics graphics = graph.Graphics();
		Rectangle area = graph.Host.InnerArea;
		float rowHeight = area.Height / (float)rows.Count;
		GraphicsState state = graphics.Save();
		graphics.SetClip(area);
		using (Pen pen = new Pen(axisData.Colour()))
		using (Brush brush = new SolidBrush(axisData.Colour()))
		{
			for (int row = 0; row < rows.Count; row++)
			{
				// Sized last + 1 so indexes equal sample numbers; entries outside the visible part
				// or past the row's length stay false.
				bool[] values = new bool[last + 1];
				for (int i = _visibleRange.Minimum; i <= last && i < rows[row].Length; i++)
				{
					values[i] = rows[row][i];
				}
				// High sits at 20% and low at 80% of the band: with top 0 and row height 50, row 1
				// gives 60 and 90.
				float high = area.Top + (row + 0.2f) * rowHeight;
				float low = area.Top + (row + 0.8f) * rowHeight;
				List<PointF> points = new List<PointF>();
				foreach (int i in IndexesOfChangedValues(values, new IndexRange((uint)_visibleRange.Minimum, (uint)last)))
				{
					float x = _transform.ToPixel(i - _extraSamples);
					if (points.Count > 0)
					{
						// A point at the new x with the old y turns each change into a vertical
						// step.
						points.Add(new PointF(x, points[points.Count - 1].Y));
					}
					points.Add(new PointF(x, values[i] ? high : low));
				}
				graphics.DrawLines(pen, points.ToArray());
				graphics.DrawString(names[row], _font, brush, area.Left + 2, area.Top + row * rowHeight);
			}
		}
		graphics.Restore(state);
	}
}
