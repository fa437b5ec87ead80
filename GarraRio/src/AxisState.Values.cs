/// <summary>
/// AxisState's other half: the values an AxisTransform saves into it and restores from it.
/// </summary>
internal partial class AxisState
{
	private readonly GraphTransform zoomState;

	public double Zoom { get; set; }

	public double Offset { get; set; }

	public double Span { get; set; }

	public double ZeroPoint { get; set; }
}
