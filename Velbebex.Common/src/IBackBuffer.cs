using System.Drawing;

/// <summary>
/// Defines an object that represents a uniform GDI surface including clipping support.
/// </summary>
/// <remarks>
/// This interface may be used in conjunction with <see cref="IBufferVisitor"/>
/// to implement a fast custom composition algorithm.
/// </remarks>
public interface IBackBuffer
{
	Size Size { get;}

	IGraphicsContext GetGraphicsContext();
	/// <summary>
	/// Calls back the IBufferVisitor overload that matches this buffer's concrete type.
	/// </summary>
	void DispatchTo(IBufferVisitor dispatchClient);
}
