using System.Reflection;
using System.Resources;

/// <summary>
/// Looks up the resources of one assembly by name.
/// </summary>
public class ResourceLookup : ResourceManager
{
	public ResourceLookup(string baseName, Assembly assembly) : base(baseName, assembly)
	{
	}
}
