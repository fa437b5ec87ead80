using System.Drawing;

namespace Velbebex.GarraRio.Drawing
{
	/// <summary>
	/// Clips drawing on a graphics to the plot area of an axis layout, or lifts the clip.
	/// </summary>
	internal class Clipper
	{
		private Graphics graphics;

		public AxisLayout AxisLayout { get; set; }

		public void SetGraphics(Graphics target)
		{
			graphics = target;
		}

		public void SetClip()
		{
			if (graphics != null && AxisLayout != null)
			{
				graphics.SetClip(AxisLayout.PlotArea());
			}
		}

		public void ClearClip()
		{
			if (graphics != null)
			{
				graphics.ResetClip();
			}
		}
	}
}
