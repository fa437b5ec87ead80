/// <summary>
/// Looks up a series in the graph's series list, skipping null entries. It matches either a given
/// Index() or takes the first non-null series, and returns null when none matches.
/// </summary>
internal class AxisFinder
{
	private readonly GraphView graph;

	public AxisFinder(GraphView graph)
	{
		this.graph = graph;
	}

	internal Series FindAxisById(int id)
	{
		foreach (Series axisData in graph.GetSeries())
		{
			if (axisData != null && axisData.Index() == id)
			{
				return axisData;
			}
		}
		return null;
	}

	internal Series FindFirstAxis()
	{
		foreach (Series axisData in graph.GetSeries())
		{
			if (axisData != null)
			{
				return axisData;
			}
		}
		return null;
	}
}
