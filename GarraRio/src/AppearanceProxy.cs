using Velbebex.GarraRio;

/// <summary>
/// The look of one graph: its view type, the style it is drawn with (the screen style unless a
/// print or export has put another in, which Restore takes back out), and the label style and
/// coupling text of each axis.
/// </summary>
internal partial class AppearanceProxy
{
	private readonly LabelStyle[] axisMarkers = { new PrimaryMarker(), new SecondaryMarker(), new SmallMarker() };

	private readonly ViewType viewType;
	private readonly GraphStyle screenStyle;
	private readonly bool showCouplingInfo;
	private GraphStyle style;

	public AppearanceProxy(ViewType viewType, GraphStyle screenStyle, bool showCouplingInfo)
	{
		this.viewType = viewType;
		this.screenStyle = screenStyle;
		this.showCouplingInfo = showCouplingInfo;
		style = screenStyle;
	}

	public ViewType GetViewType()
	{
		return viewType;
	}

	public GraphStyle GetStyle()
	{
		return style;
	}

	public AppearanceProxy AppearanceView
	{
		get { return this; }
	}

	public bool ShowCouplingInfo
	{
		get { return showCouplingInfo; }
	}

	/// <summary>
	/// Axes take the markers in turn, so neighbouring traces stay apart in monochrome prints.
	/// </summary>
	public LabelStyle GetViewForAxis(int index)
	{
		return axisMarkers[System.Math.Max(index, 0) % axisMarkers.Length];
	}

	public void Restore()
	{
		style = screenStyle;
	}
}
