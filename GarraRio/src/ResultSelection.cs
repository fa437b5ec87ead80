/// <summary>
/// Holds two independent selections, a primary item with screen bounds and a secondary graph view.
/// Each setter replaces its value, null included, and nothing keeps the two consistent.
/// </summary>
internal class ResultSelection
{
    private IScreenBounds primaryItem;
    private GraphView secondaryItem;

    public IScreenBounds GetPrimaryItem()
    {
        return this.primaryItem;
    }

    public void SetPrimaryItem(IScreenBounds item)
    {
        this.primaryItem = item;
    }

    public GraphView GetSecondaryItem()
    {
        return this.secondaryItem;
    }

    public void SetSecondaryItem(GraphView item)
    {
        this.secondaryItem = item;
    }

    public ResultSelection()
    {
    }
}
