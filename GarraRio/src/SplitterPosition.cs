/// <summary>
/// Where a docked pane's splitter sits: above the pane, or below it.
/// </summary>
internal enum SplitterPosition
{
    Top,
    Bottom
}
