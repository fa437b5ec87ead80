/// <summary>
/// The horizontal transform of the time axis row.
/// </summary>
internal class AxisRowView
{
	private readonly GraphTransform transform = new GraphTransform(false);

	public GraphTransform Transform()
	{
		return transform;
	}
}
