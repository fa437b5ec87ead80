/*
 * Loads the XML file at path with external resolution off, wraps its root element as a data node,
 * and builds a Mask.
 */
using System.Xml;

class XmlShapeReader : IMaskParser {
    public Mask Parse(string path) {
        System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
        xml.XmlResolver = null;
        xml.Load(path);

        IDataNode cfg = new SettingsItem(xml.DocumentElement, null);
        return Mask.DeserializeFrom(cfg);
    }
}
