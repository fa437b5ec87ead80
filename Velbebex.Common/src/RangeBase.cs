/// <summary>
/// A range seen without its value type.
/// </summary>
public interface RangeBase
{
	object Min { get; }

	object Max { get; }

	object SmallestAbsolute { get; }
}
