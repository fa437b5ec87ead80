/// <summary>
/// The direction an axis runs in; dispatches to the matching handler of an <see cref="IOffsetHandler"/>.
/// </summary>
internal abstract class AxisDirection
{
	public static readonly AxisDirection Horizontal = new HorizontalDirection();

	public static readonly AxisDirection Vertical = new VerticalDirection();

	public abstract void DispatchTo(IOffsetHandler handler);

	private sealed class HorizontalDirection : AxisDirection
	{
		public override void DispatchTo(IOffsetHandler handler) { handler.HandleHorizontal(); }
	}

	private sealed class VerticalDirection : AxisDirection
	{
		public override void DispatchTo(IOffsetHandler handler) { handler.HandleVertical(); }
	}
}
