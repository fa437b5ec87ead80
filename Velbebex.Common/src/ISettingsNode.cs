using System.Xml;

/// <summary>
/// The XML behind a settings item, for removing it or one of its values.
/// </summary>
public interface ISettingsNode
{
	XmlElement Xml { get; }
	void Delete();
	void DeleteValue(string name);
}
