using System.Drawing;

/// <summary>
/// The colours of a plot area: background, grid lines and text.
/// </summary>
internal class PlotColours
{
	public PlotColours(Color background, Color grid, Color text)
	{
		Background = background;
		Grid = grid;
		Text = text;
	}

	public Color Background { get; }

	public Color Grid { get; }

	public Color Text { get; }
}
