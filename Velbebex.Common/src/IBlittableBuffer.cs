using System;
using System.Drawing;

/// <summary>
/// Defines an unmanaged surface that represents the application client area 
/// and allows fast control over drawing logic.
/// </summary>
public interface IBlittableBuffer : IDisposable, IBackBuffer
{
	void BlitTo(Graphics g, Point location);
	/// <summary>
	/// Check IsDisposed before BlitTo, since the surface is unmanaged.
	/// </summary>
	bool IsDisposed{get;}
}
