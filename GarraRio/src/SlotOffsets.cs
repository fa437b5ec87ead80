/// <summary>
/// The axis offset of each slot of a graph's slot layout, left slots first.
/// </summary>
internal class SlotOffsets
{
	private readonly double[] offsets;

	public SlotOffsets()
	{
		offsets = new double[SlotLayout.SlotCount * 2];
	}

	public SlotOffsets(SlotOffsets copyFrom)
	{
		offsets = (double[])copyFrom.offsets.Clone();
	}
}
