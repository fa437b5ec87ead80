using Velbebex;

internal partial class AxisPresenter
{
	private readonly IPositionProvider positionProvider;

	/// <summary>
	/// A vertical axis for one series over the graph's view bounds (with no series, the horizontal time axis).
	/// </summary>
	internal AxisPresenter(Series series, AxisFactoriser factoriser, INumberFormatter numberFormatter, ViewBounds bounds,
		PointScale pointScale, AxisLabelFactory labelFactory, UnitChangeNotifier units, AppearanceProxy appearance, GraphView graph)
	{
		axisView = new AxisView(bounds, false, pointScale);
		formatter = new AxisFormatter(factoriser, 4, numberFormatter);
		axis = new Axis(factoriser, series == null ? AxisDirection.Horizontal : AxisDirection.Vertical, new AxisLabelGenerator(formatter, labelFactory), series);
		unitLabel = new AxisUnitLabel(labelFactory, units, formatter, series, appearance, graph);
	}

	public int Precision()
	{
		return axis.Precision();
	}
}
