using System.Drawing;

/// <summary>
/// Describes a visible object over a surface bitmap.
/// </summary>
public interface ISprite
{
	void Draw(Point location);
	void Erase();
	Point Location { get;}
}
