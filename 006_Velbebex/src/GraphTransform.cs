/// <summary>
/// Zoom and offset (percent of the plot) of one direction of a graph, over its size in pixels.
/// </summary>
internal class GraphTransform
{
	private double zoom = 1;
	private double offset;
	private double pixelSize;

	public GraphTransform(bool vertical)
	{
	}

	public double Zoom()
	{
		return zoom;
	}

	public void SetZoom(double value)
	{
		zoom = value;
	}

	public double Offset()
	{
		return offset;
	}

	public void SetOffset(double value)
	{
		offset = value;
	}

	public double PixelSize()
	{
		return pixelSize;
	}

	public void SetPixelSize(double value)
	{
		pixelSize = value;
	}

	public void CopyTo(GraphTransform target)
	{
		target.zoom = zoom;
		target.offset = offset;
		target.pixelSize = pixelSize;
	}

	public void SaveTo(TransformSnapshot snapshot)
	{
		snapshot.offset = offset;
		snapshot.scale = zoom;
		snapshot.multiplier = pixelSize;
	}

	public void RestoreFrom(TransformSnapshot snapshot)
	{
		offset = snapshot.offset;
		zoom = snapshot.scale;
		pixelSize = snapshot.multiplier;
	}
}
