/// <summary>
/// Draws the item at a given index onto a GraphView.
/// </summary>
internal interface IIndexedDrawable
{
	void Draw(int index, GraphView graph);
}
