/// <summary>
/// An outer edge of the viewport grid; side 0 bottom, 1 left, 2 right, 3 top of the client area.
/// </summary>
internal class EdgeSplitter : IEdge
{
	private readonly IClientSized container;
	private readonly int side;

	public EdgeSplitter(IClientSized container, int side)
	{
		this.container = container;
		this.side = side;
	}

	public int Position
	{
		get
		{
			System.Drawing.Rectangle r = container.GetClientRectangle();
			switch (side)
			{
				case 0: return r.Bottom;
				case 1: return r.Left;
				case 2: return r.Right;
				default: return r.Top;
			}
		}
	}

	public int NearEdge { get { return Position; } }

	public int FarEdge { get { return Position; } }
}
