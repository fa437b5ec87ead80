using System.Drawing;
using System.Drawing.Drawing2D;


/// <summary>
/// Defines an object that can instance other helpers by exposing create methods.
/// </summary>
public interface IGraphicsFactory
{
	Brush2 CreateBrush(Color colour);
	Brush2 CreateBrush(Color colour, HatchStyle hatch);
	/// <summary>
	/// The returned buffer is IDisposable. The caller owns it and must dispose it.
	/// </summary>
	IBlittableBuffer CreateBuffer(Graphics compatibleGraphics, Size size);
	bool GDI{ get;}
}
