using Velbebex.Common.DalDefinitions;
using Velbebex.GarraRio.Properties;

/// <summary>
/// Generates the label with the correct unit for the axis.
/// </summary>
internal class AxisUnitLabel : AxisUnitListener
{
	/// <summary>
	/// Contructs a unit label generator for the specified axis.
	/// </summary>
	/// <param name="axisLabelFactory"></param>
	/// <param name="axisUnits"></param>
	/// <param name="formatter"></param>
	/// <param name="axisData"></param>
	/// <param name="appearanceProxy"></param>
	/// <param name="graph"></param>
	internal AxisUnitLabel(AxisLabelFactory axisLabelFactory, UnitChangeNotifier axisUnits, AxisFormatter formatter,
		Series axisData, AppearanceProxy appearanceProxy, GraphView graph)
	{
		this.axisLabelFactory = axisLabelFactory;
		this.axisUnits = axisUnits;
		this.formatter = formatter;
		this.axisData = axisData;
		this.unitLabelAppearanceProxy = appearanceProxy;
		this.graph = graph;
		this.unitLabelLayout = new LabelLayout();

		// Registration is weak, so another owner must hold this label for it to stay alive and
		// receive unit changes.
		this.axisUnits.AddListener(this);
	}

	#region Member Functions - API

	/// <summary>
	/// Positions and creates the label with the correct unit, then adds it to the labels of the axis.
	/// </summary>
	/// <param name="labelCollection"></param>
	public void Position(Axis labelCollection)
	{
		LabelStyle view = unitLabelAppearanceProxy.AppearanceView.GetViewForAxis(graph.GetSeriesIndex(axisData));

		string extraText = string.Empty;
		// A coupling of -1 gets no suffix. Any other value besides DC is labelled AC.
		if (unitLabelAppearanceProxy.AppearanceView.ShowCouplingInfo && (int)axisData.Coupling != -1)
		{
			extraText = axisData.Coupling == Coupling.DC ? Resources.DCCapitalised : Resources.ACCapitalised;
		}

		unitLabelInfo = axisLabelFactory.CreateInfoInstance(formatter.GetUnitAsString(axisUnits.GetUnit(axisData)), extraText, view, 0f, axisData.Coupling);

		// With no existing labels the layout step is skipped, and the labels stay as they are.
		if (labelCollection.Labels != null && labelCollection.Labels.Count > 0) { unitLabelLayout.Layout(unitLabelInfo, labelCollection.Labels); labelCollection.Labels = unitLabelLayout.Info; }

		// Clearing the flag lets Measure skip relayout until the next unit change.
		axisUnitChangedNotify = false;
	}

	/// <summary>
	/// Draws the label with the correct unit.
	/// </summary>
	/// <param name="unitLabelDrawer"></param>
	public void Draw(LabelRenderer unitLabelDrawer)
	{
		unitLabelDrawer.ShowItem(unitLabelInfo);
	}

	#endregion

	#region IUnitChangedNotify
	public void UnitChangedNotify()
	{
		axisUnitChangedNotify = true;
	}
	#endregion

	#region IUnitChangedNotify Member Properties

	public bool UnitChanged
	{
		get
		{
			return axisUnitChangedNotify;
		}
	}

	#endregion

	#region Member Variables

	private readonly AxisLabelFactory axisLabelFactory;
	private readonly UnitChangeNotifier axisUnits;
	private readonly AxisFormatter formatter;
	private readonly Series axisData;
	private readonly AppearanceProxy unitLabelAppearanceProxy;
	private readonly GraphView graph;
	private readonly LabelLayout unitLabelLayout;
	private AxisLabel unitLabelInfo;
	private bool axisUnitChangedNotify;

	#endregion

}
