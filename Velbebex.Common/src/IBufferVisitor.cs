/// <summary>
/// The visitor pattern implementation of GDI helper classes.
/// </summary>
public interface IBufferVisitor
{
	/// <summary>
	/// Each buffer's DispatchTo picks the overload for its concrete type. A new buffer type needs a
	/// new overload here.
	/// </summary>
	void OperateOn(BackBuffer2 context);
	void OperateOn(BackBuffer backBuffer);
	void OperateOn(BitmapBackBuffer backBuffer);
}
