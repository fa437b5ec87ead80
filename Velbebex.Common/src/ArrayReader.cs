/// <summary>
/// Reads back an array that an IDataWriter stored under a settings node.
/// </summary>
public abstract class ArrayReader
{
	public abstract T[] ReadArray<T>(IDataNode item) where T : struct;
}
