/// <summary>
/// What a bar segment of the layout panel shows.
/// </summary>
internal enum LayoutItemKind
{
	Used,
	Unused,
	OutOfRange
}
