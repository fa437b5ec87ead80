/*
 * Sets a pen on a drawing surface for the life of a using block and clears it on Dispose;
 * DrawVerticalLine draws with that pen.
 */
namespace Velbebex.Common
{
	using System;
	using System.Drawing;

	public class PenScope : IDisposable
	{
		private readonly IDrawingSurface impl;

		public PenScope(IDrawingSurface impl, Pen2 pen)
		{
			this.impl = impl;
			impl.SetPen(pen);
		}

		public void Dispose()
		{
			impl.ClearPen();
		}

		public void DrawVerticalLine(float x, Interval range)
		{
			// Ends equal within FloatComparer tolerance draw a single point instead of a
			// zero-length line.
			if (FloatComparer.AreEqual(range.a(), range.b()))
			{
				impl.DrawPoint(new PointF(x, range.a()));
				return;
			}
			impl.DrawLineInclusiveVertical(new PointF(x, range.b()), new PointF(x, range.a()));
		}

		/// <summary>
		/// Replaces the pen within the scope; Dispose still clears whichever pen is set.
		/// </summary>
		public void SetPen(Pen2 pen)
		{
			impl.SetPen(pen);
		}
	}

}
