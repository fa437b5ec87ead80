/*
 * Panel holding a nested immutable value type that pairs a rectangle with a LayoutItemKind.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal partial class OverlayPanel : Panel
{
	#region Inner types

	private partial struct HotRegion
	{
		private readonly Rectangle arc;
		private readonly LayoutItemKind ard;

		/// <summary>
		/// Builds the rectangle from its coordinates and size, then forwards to the rectangle
		/// overload.
		/// </summary>
		public HotRegion(int x, int y, int width, int height, LayoutItemKind type) : this(new Rectangle(x, y, width, height), type) { }

		public HotRegion(Rectangle rect, LayoutItemKind type)
		{
			arc = rect;
			ard = type;
		} // Ctor

		public Rectangle Rect { get { return arc; } } // Rect

		public LayoutItemKind Type { get { return ard; } } // Type
	} // HotRegion

	#endregion
} // OverlayPanel
