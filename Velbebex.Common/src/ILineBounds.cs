using System.Drawing;

/// <summary>
/// Defines an object that allows to abstract a few characteristics of a line drawing.
/// </summary>
public interface ILineBounds
{
	/// <summary>
	/// Lets callers use a line's endpoints and area without knowing how it was drawn.
	/// </summary>
	PointF GetStartPoint();
	PointF GetEndPoint();
	RectangleF GetArea();
}
