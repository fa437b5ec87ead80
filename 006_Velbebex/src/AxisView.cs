/// <summary>
/// AxisView's construction and release.
/// </summary>
internal partial class AxisView
{
	public void Dispose()
	{
		axisTransform = null;
	}
}
