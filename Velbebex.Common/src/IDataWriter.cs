/// <summary>
/// Defines an object that writes data arrays for a settings item.
/// </summary>
public interface IDataWriter
{
	/// <summary>
	/// The one-dimensional overload takes a slice by offset and length. The two-dimensional one
	/// takes explicit width and height.
	/// </summary>
	void Write<T>(T[] array, int offset, int length, IDataNode settingsItem);
	void Write<T>(T[,] array, int width, int height, IDataNode settingsItem);
	void Flush();
}
