/// <summary>
/// An axis's unit label: told when the axis unit changes, placed against the axis labels and drawn.
/// </summary>
internal interface AxisUnitListener
{
	void UnitChangedNotify();

	bool UnitChanged { get; }

	void Position(Axis labelCollection);

	void Draw(LabelRenderer unitLabelDrawer);
}
