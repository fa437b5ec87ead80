/*
 * Draws a bus trace as a row of outlined shapes, one per run of equal sample values, each labelled
 * with its value in hex, binary or decimal. Draw finds the indices where the value changes and
 * draws each run from its start to the next change, clipped to the graph's inner area.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Velbebex.GarraRio.MixedOscilloscope;

/// <summary>
/// AnalogTraceRenderer's drawing: the bus values as a lozenge per run of equal values, each with
/// its value in the group's number format.
/// </summary>
internal partial class AnalogTraceRenderer
{
	public void Draw(GraphView graph, Series axisData)
	{
		float[] values = _dataSource.GetValues();
		// With fewer than two samples nothing is drawn, and the cached graph and transform keep
		// their earlier values.
		if (values == null || values.Length < 2)
		{
			return;
		}
		_graph = graph;
		_transform = graph.Host.GetHorizontalTransform();
		Graphics graphics = graph.Graphics();
		// The widths of 1 to 16 zeros are measured only on the first draw and are reused after
		// that.
		if (_charWidthLookup == null)
		{
			_charWidthLookup = new Dictionary<int, int>();
			for (int count = 1; count <= 16; count++)
			{
				_charWidthLookup[count] = (int)graphics.MeasureString(new string('0', count), _font).Width;
			}
		}
		MSOGroupFormat format = graph.HasGroup() ? graph.GetGroup().GroupFormat : MSOGroupFormat.Hex;
		Rectangle area = graph.Host.InnerArea;
		// The shape reaches at most one font height above and below the centre line and stays
		// inside the area: a 30-pixel area gives half = min(14, font height).
		int half = Math.Min(area.Height / 2 - 1, _font.Height);
		int top = area.Top + area.Height / 2 - half;
		int bottom = area.Top + area.Height / 2 + half;
		int last = Math.Min(_dataSource.Indices.Maximum, values.Length - 1);
		List<int> changes = IndexesOfChangedValues(values, values, new IndexRange((uint)_dataSource.Indices.Minimum, (uint)last));
		StringFormat centred = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
		GraphicsState state = graphics.Save();
		graphics.SetClip(area);
		using (Pen pen = new Pen(axisData.Colour()))
		using (Brush brush = new SolidBrush(axisData.Colour()))
		{
			for (int n = 0; n < changes.Count; n++)
			{
				int end = n + 1 < changes.Count ? changes[n + 1] : last;
				float x = _transform.ToPixel(changes[n] - _extraSamples);
				float width = _transform.ToPixel(end - _extraSamples) - x;
				if (width < 1f || x > area.Right || x + width < area.Left)
				{
					continue;
				}
				graphics.DrawPolygon(pen, BuildBracketPoints(x, top, bottom, width, n > 0, end < last));
				// The float sample is cast to long, which drops any fraction. A value of 10 then
				// shows as A in hex, 1010 in binary or 10 in decimal.
				long value = (long)values[changes[n]];
				string text = format == MSOGroupFormat.Hex ? value.ToString("X") : format == MSOGroupFormat.Binary ? Convert.ToString(value, 2) : value.ToString();
				if (graphics.MeasureString(text, _font).Width > width)
				{
					text = TruncateString(text, (int)width);
				}
				graphics.DrawString(text, _font, brush, new RectangleF(x, top, width, bottom - top), centred);
			}
		}
		graphics.Restore(state);
		centred.Dispose();
	}
}
