/*
 * Graphic object that can be hit-tested at a point, clipped and z-ordered, and that reports
 * whether it needs recreating or completing.
 */
using System.Drawing;

internal interface IGraphicSelectable
{
	void SelectAtPoint(PointF point, ISelectionAccumulator selectionAccumulator);

	void SetClip(Velbebex.GarraRio.Drawing.Clipper clipper);

	Velbebex.GarraRio.Drawing.ZOrder Zorder { get; }

	bool NeedsRecreate { get; }

	bool NeedsComplete { get; }

	bool SelectableAtPoint(Point point);
}
