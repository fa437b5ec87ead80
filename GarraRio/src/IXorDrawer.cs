/*
 * Draws an XOR rectangle at a given location and size.
 */
using System.Drawing;

internal interface IXorDrawer
{
	void DrawXorRectangle(Point location, Size size);
}
