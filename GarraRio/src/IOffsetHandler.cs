/// <summary>
/// Called back by an <see cref="AxisDirection"/> with the handler for its own direction.
/// </summary>
internal interface IOffsetHandler
{
	void HandleHorizontal();

	void HandleVertical();
}
