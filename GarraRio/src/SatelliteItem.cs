using System.Xml;
using Velbebex.GarraRio.TestMenus;

/// <summary>
/// The override of one test-menu node in a language's satellite file.
/// </summary>
internal class SatelliteItem : MenuXmlHelper
{
    public SatelliteItem(XmlElement element, ITestMenuItem baseItem) : base(element, null)
    {
    }
}
