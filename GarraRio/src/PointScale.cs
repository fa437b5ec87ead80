/// <summary>
/// Converts screen pixels to the points (1/72 inch) an axis transform works in, at the given dpi.
/// </summary>
internal class PointScale
{
	private readonly double pointsPerPixel;

	public PointScale(float dpi)
	{
		pointsPerPixel = 72d / dpi;
	}

	public double ToAxisUnits(double pixels)
	{
		return pixels * pointsPerPixel;
	}

	public double FromAxisUnits(double points)
	{
		return points / pointsPerPixel;
	}
}
