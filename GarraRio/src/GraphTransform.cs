/// <summary>
/// Zoom and offset (percent of the plot) of one direction of a graph, over its size in pixels.
/// </summary>
internal class GraphTransform
{
	private double zoom = 1;
	private double offset;
	private double pixelSize;
	private System.EventHandler changed;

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
		OnChanged();
	}

	public double Offset()
	{
		return offset;
	}

	public void SetOffset(double value)
	{
		offset = value;
		OnChanged();
	}

	/// <summary>
	/// Raised when the zoom or the offset is set.
	/// </summary>
	public void AddChanged(System.EventHandler handler)
	{
		changed += handler;
	}

	public void RemoveChanged(System.EventHandler handler)
	{
		changed -= handler;
	}

	private void OnChanged()
	{
		if (changed != null)
		{
			changed(this, System.EventArgs.Empty);
		}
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
