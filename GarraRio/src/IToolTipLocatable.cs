/// <summary>
/// Supplies tooltip text and the location provider that positions it.
/// </summary>
internal interface IToolTipLocatable
{
	string GetToolTip();

	ILocationProvider Location { get; }
}
