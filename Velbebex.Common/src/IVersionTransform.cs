using System.Xml;

/// <summary>
/// Brings a settings document read at one version up to the version being applied.
/// </summary>
public interface IVersionTransform
{
	void DoVersionTransform(VersionNumber applyVersion, VersionNumber readVersion, XmlElement rootNode);
}
