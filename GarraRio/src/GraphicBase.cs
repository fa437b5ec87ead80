using System.Drawing;
using Velbebex.GarraRio.Drawing;

/// <summary>
/// An adornment drawn on a graph (trigger handles, packet annotations): a hotspot placed at the
/// screen location its subclass gives, found under the pointer while visible, highlighted on hover.
/// </summary>
internal abstract class GraphicBase : IGraphicSelectable
{
	private readonly Rectangle hotspot;
	private readonly IGraphHost host;
	private readonly ZOrder zOrder;
	private bool highlighted;

	/// <summary>
	/// The hotspot is relative to the screen location.
	/// </summary>
	protected GraphicBase(Rectangle hotspot, IGraphHost host, ZOrder zOrder)
	{
		this.hotspot = hotspot;
		this.host = host;
		this.zOrder = zOrder;
	}

	protected virtual Series ControllingAxisData
	{
		get { return null; }
	}

	protected abstract bool DoGetVisibility();

	protected abstract PointF DoGetScreenLocation();

	public abstract void SelectAtPoint(PointF point, ISelectionAccumulator selectionAccumulator);

	public abstract void SetClip(Clipper clipper);

	public ZOrder Zorder
	{
		get { return zOrder; }
	}

	public virtual bool NeedsRecreate
	{
		get { return false; }
	}

	public virtual bool NeedsComplete
	{
		get { return false; }
	}

	protected bool IsHighlighted
	{
		get { return highlighted; }
	}

	protected bool IsNearPoint(PointF point)
	{
		if (!DoGetVisibility())
		{
			return false;
		}
		PointF location = DoGetScreenLocation();
		RectangleF area = new RectangleF(location.X + hotspot.X, location.Y + hotspot.Y, hotspot.Width, hotspot.Height);
		return area.Contains(point);
	}

	protected bool HitTest(PointF point)
	{
		return IsNearPoint(point);
	}

	public bool SelectableAtPoint(Point point)
	{
		return IsNearPoint(point);
	}

	public void ShowHighlight()
	{
		highlighted = true;
		host.RequestDisplayUpdate();
	}

	public void HideHighlight()
	{
		highlighted = false;
		host.RequestDisplayUpdate();
	}
}
