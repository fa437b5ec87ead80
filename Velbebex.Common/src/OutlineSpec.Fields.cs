/*
 * Holds an outline's colour, line style and width, fixed after construction.
 */
using System.Drawing;

public partial struct OutlineSpec
{
	private readonly Color colour;
	private readonly LineStyle style;
	private readonly float width;
}
