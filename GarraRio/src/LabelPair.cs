/// <summary>
/// Holds two unit labels and flags for tags outside and inside the graph. The first label is
/// returned only when tags are outside and the non-overlapping one only when tags are inside;
/// otherwise each getter returns null.
/// </summary>
internal class LabelPair
{
	private readonly AxisLabel unitIndicator;
	private readonly AxisLabel nonOverlappingUnitIndicator;
	private readonly float leftEdgeInside;
	private readonly float leftEdgeOutside;
	private readonly bool anyTagsOutsideGraph;
	private readonly bool anyTagsInsideGraph;

	public bool AreTagsOutside { get { return anyTagsOutsideGraph; } }

	public bool AreTagsInside { get { return anyTagsInsideGraph; } }

	public AxisLabel GetFirstLabel()
	{
		AxisLabel info = null;
		if (AreTagsOutside)
		{
			info = unitIndicator;
		}
		return info;
	}

	public AxisLabel GetSecondLabel()
	{
		AxisLabel info = null;
		if (AreTagsInside)
		{
			info = nonOverlappingUnitIndicator;
		}
		return info;
	}
}
