/// <summary>
/// Gives fixed label positions along an axis (AxisPresenter's fixed-position layout).
/// </summary>
internal interface IPositionProvider
{
	float[] GetPositions(float extraSpaceOnLeft);
}
