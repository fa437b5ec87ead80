/*
 * Sprite that the drag tool can move: IDraggable calls are forwarded to the delegate fields ahd
 * and ahb. The flag ahg gates those calls. Visibility, screen position and axis data also come
 * from fields and delegates, and the sprite is selected by a hit test on the point.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Velbebex.GarraRio.Drawing;

/// <summary>
/// A sprite that can be manipulated with the drag tool
/// </summary>
internal partial class DraggableSprite : SpriteBase, IDraggable
{
	#region Constructors

	internal DraggableSprite(Rectangle hotspot, HostControl control, ZOrder zOrder, SpriteCatalog.SpriteId spriteId)
		: base(hotspot, control, zOrder)
	{
		aha = spriteId;
	}

	#endregion

	#region Protected member functions

	protected override AxisData ControllingAxisData
	{
		get { return ahf(); }
	}

	protected override bool DoGetVisibility()
	{
		return aaw;
	}

	protected override PointF DoGetScreenLocation()
	{
		// With no location delegate the sprite reports the origin.
		return ahe != null ? ahe() : PointF.Empty;
	}

	#endregion

	#region IDraggable Members

	public void MoveBy(SizeF offset)
	{
		// Moves are ignored unless the drag flag is set and a move delegate exists.
		if (ahg && ahd != null)
		{
			ahd(offset);
		}
	}

	public void EndDrag()
	{
		if (ahg)
		{
			if (ahb != null)
			{
				ahb();
			}

			// Clearing the flag makes a second EndDrag a no-op, so ahb runs once per drag.
			ahg = false;
		}
	}

	public int GetDragCursor()
	{
		return 0;
	}

	public int GetDraggingCursor()
	{
		// The cursor is the same while dragging as before it.
		return GetDragCursor();
	}
	
	public bool CanDrag
	{
		get { return true; }
	}

	#endregion

	#region Selection

	public bool UsePointerTool
	{
		get { return true; }
	}

	public override void SelectAtPoint(PointF point, SelectionSet selectionAccumulator)
	{
		// The sprite adds only itself, and only when the hit test on the point succeeds.
		if (a(point))
		{
			selectionAccumulator.Collect(this);
		}
	}

	#endregion

	#region Clipping

	public override void SetClip(Clipper clipper)
	{
		clipper.SetClip();
	}

	#endregion
}
