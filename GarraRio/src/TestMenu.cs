/*
 * Builds WinForms menus from the test-menu XML files in a folder, wrapping each loaded document as
 * a TestMenu whose captions can be overridden per language by satellite documents. CreateMenus
 * skips language companion files, loads each remaining file together with its satellites through
 * TestMenuLoader, and logs and skips any file that throws InvalidDataException. It then sets the
 * language to the current UI culture, and CreateMenuItems turns the child items recursively into
 * submenus, separators and clickable leaves that hand the chosen item to the caller. GetSatellite
 * adds missing entries to a satellite document in memory, while GetSatellites only reads existing
 * ones.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Velbebex.GarraRio.TestMenus;

/// <summary>
/// The root of a loaded test menu; captions and links come from the satellite document of
/// LanguageCode where it overrides them.
/// </summary>
internal class TestMenu : TestMenuItem, ITestMenu
{
    /// <summary>
    /// Satellite documents keyed by language code; GetSatellite looks one up with LanguageCode and
    /// GetSatellites walks all of them.
    /// </summary>
    private readonly Dictionary<string, XmlDocument> satellites;

    public TestMenu(XmlDocument document, Dictionary<string, XmlDocument> satellites) : base(null, document.DocumentElement)
    {
        this.satellites = satellites;
    }

    public string LanguageCode { get; set; }

    /// <summary>
    /// Returns null when no language is set or no satellite exists for it. Otherwise an existing
    /// entry for the key is used, or an empty one is appended, so later calls for the same key find
    /// that element.
    /// </summary>
    protected override SatelliteItem GetSatellite(string key)
    {
        XmlDocument satellite;
        if (LanguageCode == null || !satellites.TryGetValue(LanguageCode, out satellite))
        {
            return null;
        }
        XmlElement element = FindItem(satellite, key);
        if (element == null)
        {
            element = satellite.CreateElement("menuitem");
            element.SetAttribute("key", key);
            satellite.DocumentElement.AppendChild(element);
        }
        return new SatelliteItem(element, this);
    }

    /// <summary>
    /// Unlike GetSatellite, this never creates entries: languages whose satellite lacks the key are
    /// left out, and the result is empty when none has it.
    /// </summary>
    protected override Dictionary<string, SatelliteItem> GetSatellites(string key)
    {
        Dictionary<string, SatelliteItem> found = new Dictionary<string, SatelliteItem>();
        foreach (KeyValuePair<string, XmlDocument> satellite in satellites)
        {
            XmlElement element = FindItem(satellite.Value, key);
            if (element != null)
            {
                found.Add(satellite.Key, new SatelliteItem(element, this));
            }
        }
        return found;
    }

    /// <summary>
    /// A linear scan over every menuitem element; with duplicate keys the first in document order
    /// wins.
    /// </summary>
    private static XmlElement FindItem(XmlDocument satellite, string key)
    {
        foreach (XmlElement element in satellite.GetElementsByTagName("menuitem"))
        {
            if (element.GetAttribute("key") == key)
            {
                return element;
            }
        }
        return null;
    }

    /// <summary>
    /// One menu per test-menu file of the folder (language companions such as menu.de.xml are read
    /// with their menu), in the current UI language; choosing an item hands it to open.
    /// </summary>
    public static ToolStripMenuItem[] CreateMenus(string folder, Action<ITestMenuItem> open)
    {
        List<ToolStripMenuItem> menus = new List<ToolStripMenuItem>();
        if (!Directory.Exists(folder))
        {
            return menus.ToArray();
        }
        foreach (string path in Directory.GetFiles(folder, "*.xml"))
        {
            // A base name containing a dot, such as menu.de, marks a language companion, which is
            // read with its menu rather than shown as a menu of its own.
            if (Path.GetFileNameWithoutExtension(path).Contains("."))
            {
                continue;
            }
            Dictionary<string, XmlDocument> satellites;
            TestMenu menu;
            try
            {
                menu = new TestMenu(new TestMenuLoader(true).Load(path, out satellites), satellites);
            }
            catch (InvalidDataException e)
            {
                Log.Write(System.Diagnostics.TraceLevel.Warning, e.Message);
                continue;
            }
            // A German UI culture gives "de", for example, which selects the satellite stored
            // under that key.
            menu.LanguageCode = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            ToolStripMenuItem top = new ToolStripMenuItem(menu.LabelName);
            top.DropDownItems.AddRange(CreateMenuItems(menu, open));
            menus.Add(top);
        }
        return menus.ToArray();
    }

    public static ToolStripItem[] CreateMenuItems(ITestMenuItem item, Action<ITestMenuItem> open)
    {
        List<ToolStripItem> items = new List<ToolStripItem>();
        foreach (ITestMenuItem child in item.ChildItems)
        {
            if (child.IsSeparator)
            {
                items.Add(new ToolStripSeparator());
                continue;
            }
            ToolStripMenuItem menuItem = new ToolStripMenuItem(child.LabelName);
            ITestMenuItem chosen = child;
            // An item with children becomes a submenu and gets no click handler; only leaves call
            // open, passing the captured chosen item.
            if (child.ChildItems.Length > 0)
            {
                menuItem.DropDownItems.AddRange(CreateMenuItems(child, open));
            }
            else
            {
                menuItem.Click += delegate { open(chosen); };
            }
            items.Add(menuItem);
        }
        return items.ToArray();
    }
}
