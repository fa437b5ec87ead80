/// <summary>
/// Exposes a read-only type name string.
/// </summary>
internal interface ITypeNamed
{
	string TypeName { get; }
}
