/// <summary>
/// The chart that has the user's interaction: its surface and its selection.
/// </summary>
internal class ChartContext
{
	public static readonly ChartContext Instance = new ChartContext();

	public GraphSurface Surface { get; set; }

	public ResultSelection Selection { get; set; }

	public GraphController Model { get; set; }
}
