/// <summary>
/// The time (x) axis row under the plot and the view holding its horizontal zoom and offset.
/// </summary>
internal class AxisRowRenderer
{
	private readonly AxisRowView view = new AxisRowView();

	public AxisRowView View()
	{
		return view;
	}
}
