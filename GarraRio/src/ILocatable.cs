/// <summary>
/// Object that recalculates its own location when UpdateLocation is called.
/// </summary>
internal interface ILocatable
{
	void UpdateLocation();
}
