using System.Drawing;

internal partial class DigitalTriggerAdapter
{
	/// <summary>
	/// Fills the area behind a viewport (its tab strip and borders) with its back colour.
	/// </summary>
	public static void DrawTransparencyBackground(Graphics graphics, Color backColor, Size size)
	{
		using (Brush brush = new SolidBrush(backColor))
		{
			graphics.FillRectangle(brush, 0, 0, size.Width, size.Height);
		}
	}
}
