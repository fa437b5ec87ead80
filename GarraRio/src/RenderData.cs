/// <summary>
/// A persistence renderer's picture: one brightness (0 = dark, 255 = full) per cell, indexed
/// [column, row] with row 0 at the bottom.
/// </summary>
internal class RenderData
{
	private readonly byte[,] brightness;

	public RenderData(byte[,] brightness)
	{
		this.brightness = brightness;
	}

	public byte[,] Brightness {
		get {
			return brightness;
		}
	}
}
