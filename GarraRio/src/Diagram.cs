using System.Drawing;

namespace TriggerDiagram.Elements
{
	/// <summary>
	/// A sketch of a trigger condition: a trace and its threshold levels, both given in a unit
	/// square (y upwards), fitted to a picture by EvaluateLayout.
	/// </summary>
	internal class Diagram
	{
		private readonly PointF[] trace;
		private readonly float[] levels;
		private PointF[] tracePixels = new PointF[0];
		private float[] levelPixels = new float[0];
		private RectangleF area;

		public Diagram(PointF[] trace, params float[] levels)
		{
			this.trace = trace;
			this.levels = levels;
		}

		/// <summary>
		/// Keeps a margin round the sketch and a gutter on the left for the level marks.
		/// </summary>
		public void EvaluateLayout(RectangleF bounds, int margin, int gutter)
		{
			area = RectangleF.FromLTRB(bounds.Left + margin + gutter, bounds.Top + margin, bounds.Right - margin, bounds.Bottom - margin);
			tracePixels = new PointF[trace.Length];
			for (int i = 0; i < trace.Length; i++)
			{
				tracePixels[i] = new PointF(area.Left + trace[i].X * area.Width, area.Bottom - trace[i].Y * area.Height);
			}
			levelPixels = new float[levels.Length];
			for (int i = 0; i < levels.Length; i++)
			{
				levelPixels[i] = area.Bottom - levels[i] * area.Height;
			}
		}

		public void Draw(Graphics graphics)
		{
			using (Pen dashed = new Pen(Color.Gray) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
			{
				foreach (float y in levelPixels)
				{
					graphics.DrawLine(dashed, area.Left - 6, y, area.Right, y);
				}
			}
			if (tracePixels.Length > 1)
			{
				using (Pen pen = new Pen(Color.Blue, 2f))
				{
					graphics.DrawLines(pen, tracePixels);
				}
			}
		}
	}
}
