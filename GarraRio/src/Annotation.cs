/// <summary>
/// A legend drawn over an exported image of a view.
/// </summary>
internal class Annotation
{
}
