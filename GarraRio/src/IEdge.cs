/// <summary>
/// One grid line of the viewport grid: its position and the edges either side of it.
/// </summary>
internal interface IEdge
{
	int Position { get; }

	int NearEdge { get; }

	int FarEdge { get; }
}
