/// <summary>
/// An empty class with no fields, methods or declared base type.
/// </summary>
class EmptyContainer
{
}
