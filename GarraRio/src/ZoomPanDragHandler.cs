using System.Drawing;

/// <summary>
/// Implementation of drag in the axes.
/// </summary>
internal class ZoomPanDragHandler : IDraggable
{
	private readonly ZoomController graphZoom;
	private readonly GraphPan graphPan;
	private readonly UpdateScope graphRedraw;

	/// <summary>
	/// Constructs a dragger in the axes.
	/// </summary>
	/// <param name="graphZoom">Graph zoom instance.</param>
	/// <param name="graphPan">Graph pan instance.</param>
	/// <param name="graphRedraw">Graph redraw instance.</param>
	public ZoomPanDragHandler(ZoomController graphZoom, GraphPan graphPan, UpdateScope graphRedraw)
	{
		this.graphZoom = graphZoom;
		this.graphPan = graphPan;
		this.graphRedraw = graphRedraw;
	}

	#region Member Functions - API

	public void StartDrag(Point point)
	{
	}

	///<summary> Adjust the position <paramref name="offset"/> of the graph when moving. </summary>
	///<param name="offset"> the distance to move.</param>
	public void MoveBy(SizeF offset)
	{
		// Every move and zoom ends with EndUpdate, so the graph redraws after each step.
		graphPan.MoveBy(offset);
		graphRedraw.EndUpdate();
	}

	///<summary> Handle the end of a drag. </summary>
	public void EndDrag()
	{
		// The pan is snapped before the final redraw, so the view rests at the snapped position.
		graphPan.Snap();
		graphRedraw.EndUpdate();
	}

	///<summary> Get the cursor to show when not dragging.</summary>
	///<param name="location"></param>
	///<returns> the cursor to use</returns>
	public int GetDragCursor(Point location)
	{
		return 3;
	}

	///<summary> Get the cursor to show when dragging.</summary>
	///<returns> the cursor to use</returns>
	public int GetDraggingCursor()
	{
		return 8;
	}
	#endregion

	#region Member Properties

	public bool CanDrag
	{
		get { return true; }
	}

	public bool UsePointerTool
	{
		get { return true; }
	}

	public ZoomController GraphZoom
	{
		get
		{
			return graphZoom;
		}
	}

	/// <summary>
	/// Both axes are zoomed about the same point before a single redraw.
	/// </summary>
	public void ZoomAtPoint(Point center, double value)
	{
		graphZoom.ZoomXAt(center.X, value);
		graphZoom.ZoomYAt(center.Y, value);
		graphRedraw.EndUpdate();
	}

	public void ZoomHorizontalAtPoint(Point center, double value)
	{
		graphZoom.ZoomXAt(center.X, value);
		graphRedraw.EndUpdate();
	}

	/// <summary>
	/// Horizontal only, about a raw X coordinate rather than a Point.
	/// </summary>
	public void ZoomBy(float position, double value)
	{
		graphZoom.ZoomXAt(position, value);
		graphRedraw.EndUpdate();
	}

	public void ZoomVerticalAtPoint(Point center, double value)
	{
		graphZoom.ZoomYAt(center.Y, value);
		graphRedraw.EndUpdate();
	}

	public void CancelDrag()
	{
	}

	#endregion

}
