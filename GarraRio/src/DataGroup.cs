internal class DataGroup
{
	public int childCount;
	public object data;

	/// <summary>
	/// Holds a data object together with the number of children it groups.
	/// </summary>
	public DataGroup(object dataArray, int groupchildCount)
	{
		data = dataArray;
		childCount = groupchildCount;
	}
}
