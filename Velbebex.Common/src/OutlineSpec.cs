/*
 * Stores a colour, line style and width, and turns them into a primary or secondary Outline on
 * request.
 */
using System.Drawing;

public partial struct OutlineSpec
{
	public OutlineSpec( Color colour, LineStyle style, float width )
	{
		this.colour = colour;
		this.style = style;
		this.width = width;
	}
	public Outline CreatePrimaryOutline()
	{
		return new PrimaryOutline( colour, style, width );
	}
	public Outline CreateSecondaryOutline()
	{
		return new SecondaryOutline( colour, style, width );
	}
}
