/*
 * Builds, from a test menu and its fully translated copies, per-language documents holding only
 * the items whose caption, GarraRio file or documentation file differ from the base. Load gets the
 * base document and the translations from TestMenuLoader, wraps each side in TestMenu, and walks
 * both trees in parallel through CompareItems, which writes the differing items into a fresh
 * testmenu root. Results are keyed by the language code that GetLanguageCode derives from each
 * translation's dialing code.
 */
using Velbebex.GarraRio.TestMenus;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal class SatelliteMenuDiffer : IDocumentLoader
{
    readonly bool followFileLinks;
    public SatelliteMenuDiffer(bool followFileLinks)
    {
        this.followFileLinks = followFileLinks;
    }
    /// <summary>
    /// Loads a test menu whose companion files (menu.049.xml, keyed by dialing code) are whole
    /// translated menus, and hands back for each language only the items that differ.
    /// </summary>
    public XmlDocument Load(string filePath, out Dictionary<string, XmlDocument> satellites)
    {
        Dictionary<string, XmlDocument> translations;
        XmlDocument document = new TestMenuLoader(followFileLinks).Load(filePath, out translations);
        satellites = new Dictionary<string, XmlDocument>();
        // The base menu receives the same satellites dictionary instance that this loop fills and
        // returns, while each translated menu gets its own new empty dictionary.
        TestMenu baseMenu = new TestMenu(document, satellites);
        foreach (KeyValuePair<string, XmlDocument> translation in translations)
        {
            XmlDocument satellite = new XmlDocument();
            satellite.AppendChild(satellite.CreateElement("testmenu"));
            CompareItems(baseMenu, new TestMenu(translation.Value, new Dictionary<string, XmlDocument>()), satellite.DocumentElement);
            // The comparison runs before the code lookup, so an unmapped dialing code still makes
            // the whole Load throw here.
            satellites.Add(GetLanguageCode(translation.Key), satellite);
        }
        return document;
    }

    /// <summary>
    /// Maps a dialing code to a language code, for example "049" to "de"; any code not listed
    /// throws ArgumentException.
    /// </summary>
    private static string GetLanguageCode(string dialingCode)
    {
        string code = dialingCode;
        switch (code)
        {
            case "032":
                return "nl";
            case "033":
                return "fr";
            case "034":
                return "es";
            case "039":
                return "it";
            case "042":
                return "cz";
            case "044":
                return "en";
            case "049":
                return "de";
            case "046":
                return "se";
        }
        throw new ArgumentException("Unkown dialing code: " + dialingCode, "dialingCode");
    }
    /// <summary>
    /// Pairs items by position, not by key, and recurses into children first, so each child's
    /// menuitem is appended before its parent's and every differing item becomes a direct child of
    /// satelliteRoot, whatever its depth.
    /// </summary>
    private void CompareItems(ITestMenuItem baseItem, ITestMenuItem satelliteItem, XmlElement satelliteRoot)
    {
        // Only the child count is checked; children in a different order are compared against the
        // wrong counterpart.
        if (baseItem.ChildItems.Length != satelliteItem.ChildItems.Length)
        {
            throw new InvalidDataException("Satellite Test Menu does not have matching structure at item " + baseItem.LabelName);
        }
        for (int i = 0; i < baseItem.ChildItems.Length; i++)
        {
            this.CompareItems(baseItem.ChildItems[i], satelliteItem.ChildItems[i], satelliteRoot);
        }
        SatelliteItem satellite = null;
        XmlElement xmlElement = satelliteRoot.OwnerDocument.CreateElement("menuitem");
        xmlElement.SetAttribute("key", baseItem.Key);
        // The first check that finds a difference creates the SatelliteItem, and later checks
        // reuse it.
        if (baseItem.LabelName != satelliteItem.LabelName)
        {
            satellite = new SatelliteItem(xmlElement, baseItem);
            satellite.LabelName = satelliteItem.LabelName;
        }
        if (baseItem.GarraRioFile != satelliteItem.GarraRioFile)
        {
            if (satellite == null)
            {
                satellite = new SatelliteItem(xmlElement, baseItem);
            }
            satellite.GarraRioFile = satelliteItem.GarraRioFile;
        }
        if (baseItem.DocumentationFile != satelliteItem.DocumentationFile)
        {
            if (satellite == null)
            {
                satellite = new SatelliteItem(xmlElement, baseItem);
            }
            satellite.DocumentationFile = satelliteItem.DocumentationFile;
        }
        if (satellite != null)
        {
            satelliteRoot.AppendChild(xmlElement);
        }
    }
}
