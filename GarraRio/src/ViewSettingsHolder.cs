using System.Drawing;

/// <summary>
/// Holds the font the axis labels are drawn in.
/// </summary>
internal class ViewSettingsHolder
{
	private Font font = SystemFonts.DefaultFont;

	public Font Font { get { return font; } }

	public float FontSize
	{
		get { return font.Size; }
		set
		{
			if (value != font.Size)
			{
				font = new Font(font.FontFamily, value, font.Style);
			}
		}
	}
}
