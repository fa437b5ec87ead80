/*
 * Converts points and rectangles to screen coordinates and reports bounds and disposal.
 */
using System.Drawing;

internal interface IScreenBounds
{
	Point PointToScreen(Point p);

	Rectangle RectangleToScreen(Rectangle r);

	Rectangle Bounds { get; }

	bool IsDisposed { get; }
}
