using System.IO;

public static class StreamUtil
{
	/// <summary>
	/// The whole content of a memory stream, whatever its position; of any other stream, what is
	/// left to read.
	/// </summary>
	public static byte[] ToMaximumBuffer(Stream stream)
	{
		MemoryStream memory = stream as MemoryStream;
		if (memory == null)
		{
			memory = new MemoryStream();
			stream.CopyTo(memory);
		}

		return memory.ToArray();
	}
}
