/// <summary>
/// Tells that an item of a control was clicked.
/// </summary>
public delegate void ItemClickHandler<TSender, TItem>(TSender sender, TItem item);
