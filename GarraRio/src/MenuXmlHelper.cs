using System.Xml;

/// <summary>
/// A test-menu node over its XML element: the attributes key and device, and child elements
/// (caption, garrariofile, documentationfile, includefile) holding one value each, optionally one
/// per device.
/// </summary>
internal class MenuXmlHelper
{
    private readonly XmlElement element;

    protected MenuXmlHelper(XmlElement element, MenuXmlHelper parent)
    {
        this.element = element;
    }

    public static XmlElement a(MenuXmlHelper item)
    {
        return item.element;
    }

    /// <summary>
    /// The direct child elements of this name.
    /// </summary>
    public static XmlNodeList lpk(XmlElement parent, string name)
    {
        return parent.SelectNodes(name);
    }

    public string Key
    {
        get { return element.GetAttribute("key"); }
    }

    /// <summary>
    /// The device this node is for; empty for every device.
    /// </summary>
    public string Device
    {
        get { return element.GetAttribute("device"); }
        set { element.SetAttribute("device", value); }
    }

    /// <summary>
    /// A node captioned "-" is shown as a separator.
    /// </summary>
    public bool IsSeparator
    {
        get { return LabelName == "-"; }
    }

    public virtual string LabelName
    {
        get { return a("caption", string.Empty); }
        set { lpi("caption", value); }
    }

    public virtual string GarraRioFile
    {
        get { return a("garrariofile", string.Empty); }
        set { lpi("garrariofile", value); }
    }

    public virtual string DocumentationFile
    {
        get { return a("documentationfile", string.Empty); }
        set { lpi("documentationfile", value); }
    }

    /// <summary>
    /// The value for this node's device, else the one for every device, else the default.
    /// </summary>
    protected string a(string name, string defaultValue)
    {
        XmlElement found = Find(name);
        return found == null ? defaultValue : found.InnerText;
    }

    protected void lpi(string name, string value)
    {
        XmlElement found = Find(name);
        if (found == null)
        {
            found = element.OwnerDocument.CreateElement(name);
            element.AppendChild(found);
        }
        found.InnerText = value;
    }

    private XmlElement Find(string name)
    {
        XmlElement general = null;
        foreach (XmlElement candidate in lpk(element, name))
        {
            string device = candidate.GetAttribute("device");
            if (device == string.Empty && general == null)
            {
                general = candidate;
            }
            else if (device != string.Empty && device == Device)
            {
                return candidate;
            }
        }
        return general;
    }
}
