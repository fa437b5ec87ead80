/// <summary>
/// GraphView's construction and release.
/// </summary>
internal partial class GraphView
{
	public void Dispose()
	{
		seriesRegistry.Dispose();
	}
}
