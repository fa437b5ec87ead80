using System.Drawing;
using System;

/// <summary>
/// Defines an interface to rewind screen effects.
/// </summary>
public interface IDrawable : IDisposable
{
	/// <summary>
	/// Rewinds the rectangle that represents the last screen effects.
	/// </summary>
	/// <param name="location"></param>
	void Reset(Point location);

	/// <summary>
	/// Retrieves the last rendered area.
	/// </summary>
	Rectangle Bounds { get;}

	/// <summary>
	/// Reset rewinds what the last Draw put on screen, and Bounds reports that area.
	/// </summary>
	void Draw(Point location);
}
