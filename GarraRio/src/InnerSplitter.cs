using System;
using System.Drawing;

/// <summary>
/// A draggable splitter between two rows (orientation 0) or two columns (orientation 1) of the
/// viewport grid, <c>width</c> pixels wide.
/// </summary>
internal class InnerSplitter : IEdge
{
	private readonly IClientSized container;
	private readonly int orientation;
	private readonly int width;
	private int position;

	public InnerSplitter(IClientSized container, int orientation, int width)
	{
		this.container = container;
		this.orientation = orientation;
		this.width = width;
	}

	public int Position { get { return position; } }

	public int NearEdge { get { return position; } }

	public int FarEdge { get { return position + width; } }

	/// <summary>
	/// Moves the splitter, kept inside the client area.
	/// </summary>
	public void a(int newPosition)
	{
		Rectangle r = container.GetClientRectangle();
		int min = orientation == 1 ? r.Left : r.Top;
		int max = (orientation == 1 ? r.Right : r.Bottom) - width;
		position = Math.Max(min, Math.Min(max, newPosition));
	}

	/// <summary>
	/// The splitter's own rectangle, for hit testing.
	/// </summary>
	public Rectangle a()
	{
		Rectangle r = container.GetClientRectangle();
		return orientation == 1 ? new Rectangle(position, r.Top, width, r.Height) : new Rectangle(r.Left, position, r.Width, width);
	}
}
