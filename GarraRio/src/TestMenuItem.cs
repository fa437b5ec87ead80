/*
 * Wraps one menuitem XML element as an editable menu node whose caption, GarraRio file and
 * documentation file can be overridden per language. Reads prefer a non-empty value from the
 * SatelliteItem found for this item's key and otherwise fall back to the base element; writes go
 * to that satellite when one exists and to the base element otherwise. Satellite lookups climb the
 * parentItem chain through the virtual GetSatellite and GetSatellites. Structural edits keep child
 * items and file links on separate nodes.
 */
using Velbebex.GarraRio.TestMenus;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Xml;
#pragma warning disable 1591

internal class TestMenuItem : MenuXmlHelper, ITestMenuItem
{
    /// <summary>
    /// Null only for the root; RemoveItem checks it, and the satellite lookups delegate through it.
    /// </summary>
    TestMenuItem parentItem;
    SatelliteItem GetSatellite()
    {
        return this.GetSatellite(this.Key);
    }
    /// <summary>
    /// Delegates upward, so some ancestor must override this; a plain item without a parent has no
    /// parentItem to call.
    /// </summary>
    protected virtual SatelliteItem GetSatellite(string key)
    {
        return this.parentItem.GetSatellite(key);
    }
    protected virtual Dictionary<string, SatelliteItem> GetSatellites(string key)
    {
        return this.parentItem.GetSatellites(key);
    }
    public TestMenuItem(TestMenuItem parent, XmlElement itemElement, string label) :
        base(itemElement, parent)
    {
        this.parentItem = parent;
        // A null or empty label leaves the caption alone; a real one goes through the LabelName
        // setter, so it may land in the satellite instead of the base element.
        if (label != null && label != string.Empty)
        {
            this.LabelName = label;
        }
    }
    public TestMenuItem(TestMenuItem parent, XmlElement itemElement) :
        this(parent, itemElement, null)
    {
    }
    public string GetIncludeFile()
    {
        return this.a("includefile", string.Empty);
    }
    /// <summary>
    /// Only a leaf with no GarraRio or documentation file and no device may take an include link.
    /// </summary>
    public void SetIncludeFile(string value)
    {
        if (this.ChildItems.Length > 0)
        {
            throw new InvalidOperationException("Cannot add test menu link if node contains child nodes");
        }
        if (this.GarraRioFile != string.Empty || this.DocumentationFile != string.Empty)
        {
            throw new InvalidOperationException("Cannot add test menu link if node contains item links");
        }
        if (this.Device != string.Empty)
        {
            throw new InvalidOperationException("Cannot add device specific file link");
        }
        this.lpi("includefile", value);
    }
    /// <summary>
    /// Refused when this node already carries item links, since linked nodes stay leaves.
    /// </summary>
    public TestMenuItem AddChildItem(string label, Guid key)
    {
        if (this.GarraRioFile != string.Empty || this.DocumentationFile != string.Empty)
        {
            throw new InvalidOperationException("Cannot create child node if node contains item links");
        }
        XmlDocument ownerDocument = MenuXmlHelper.a(this).OwnerDocument;
        XmlElement xmlElement = ownerDocument.CreateElement("menuitem");
        xmlElement.SetAttribute("key", key.ToString());
        MenuXmlHelper.a(this).AppendChild(xmlElement);
        return new TestMenuItem(this, xmlElement, label);
    }
    public void RemoveItem()
    {
        // The root has no parent element to detach it from.
        if (this.parentItem == null)
        {
            throw new InvalidOperationException("Cannot remove base node");
        }
        MenuXmlHelper.a(this.parentItem).RemoveChild(MenuXmlHelper.a(this));
    }
    [Browsable(false)]
    public ITestMenuItem[] ChildItems
    {
        get
        {
            // Builds fresh wrappers on every read, so the array is a snapshot and each Length
            // check in the setters rescans the element.
            List<TestMenuItem> list = new List<TestMenuItem>();
            XmlNodeList xmlNodeList = MenuXmlHelper.lpk(MenuXmlHelper.a(this), "menuitem");
            foreach (XmlElement xmlElement in xmlNodeList)
            {
                list.Add(new TestMenuItem(this, xmlElement));
            }
            return list.ToArray();
        }
    }
    public string BuildSummary()
    {
        StringBuilder stringBuilder = new StringBuilder();
        // Fetched once; its entries drive the per-language lines for every field below.
        Dictionary<string, SatelliteItem> satellites = this.GetSatellites(this.Key);
        stringBuilder.AppendLine("ID: " + this.Key);
        
        string[] array = new string[]
        {
            "caption",
            "documentationfile",
            "garrariofile",
            "includefile"
        };
        
        for (int i = 0; i < array.Length; i++)
        {
            string name = array[i];
            stringBuilder.AppendLine();
            stringBuilder.AppendLine(name);
            XmlNodeList xmlNodeList = MenuXmlHelper.lpk(MenuXmlHelper.a(this), name);
            // When translations exist the base values are labelled en; otherwise the line starts
            // with a bare space. For example, caption Start with a de satellite holding Beginn
            // gives the lines "en Start" and "de Beginn".
            AppendValues(satellites.Count > 0 ? "en" : string.Empty, xmlNodeList, stringBuilder);
            foreach (KeyValuePair<string, SatelliteItem> current in satellites)
            {
                AppendValues(current.Key, MenuXmlHelper.lpk(MenuXmlHelper.a(current.Value), name), stringBuilder);
            }
        }
        return stringBuilder.ToString();
    }
    private static void AppendValues(string language, XmlNodeList xmlNodes, StringBuilder itemContent)
    {
        // A single node prints without a device label; several are each labelled by their device
        // attribute or "default", and zero nodes print nothing.
        if (xmlNodes.Count == 1)
        {
            itemContent.AppendLine(language + " " + xmlNodes[0].ChildNodes[0].Value);
            return;
        }
        foreach (XmlElement obj in xmlNodes)
        {
            if (obj.Attributes["device"] == null)
            {
                itemContent.Append(language + " default: ");
            }
            else
            {
                itemContent.Append(language + " " + obj.Attributes["device"].Value + ": ");
            }
            itemContent.AppendLine(obj.ChildNodes[0].Value);
        }
    }  
    
    public override string LabelName
    {
        get
        {
            // A satellite whose LabelName is empty counts as no override, so the base caption
            // shows through.
            if (this.GetSatellite() != null && this.GetSatellite().LabelName != string.Empty)
            {
                return this.GetSatellite().LabelName;
            }
            return this.a("caption", string.Empty);
        }
        set
        {
            if (this.GetSatellite() != null)
            {
                // Setting the base value clears the override instead of storing a copy: with base
                // caption Start, setting Beginn stores Beginn in the satellite, and setting Start
                // afterwards stores an empty string, so the getter falls back to Start.
                if (this.a("caption", string.Empty) != value)
                {
                    this.GetSatellite().LabelName = value;
                    return;
                }
                this.GetSatellite().LabelName = string.Empty;
                return;
            }
            else
            {
                this.lpi("caption", value);
            }
        }
    }
    
    public override string GarraRioFile
    {
        get
        {
            if (this.GetSatellite() != null && this.GetSatellite().GarraRioFile != string.Empty)
            {
                return this.GetSatellite().GarraRioFile;
            }
            return this.a("garrariofile", string.Empty);
        }
        set
        {
            // Item links are allowed only on leaf nodes, checked before the satellite or base
            // element is touched.
            if (this.ChildItems.Length > 0)
            {
                throw new InvalidOperationException("Cannot add item links if node contains child nodes");
            }
            if (this.GetSatellite() != null)
            {
                // Same rule as LabelName: a value equal to the base clears the satellite entry.
                if (this.a("garrariofile", string.Empty) != value)
                {
                    this.GetSatellite().GarraRioFile = value;
                    return;
                }
                this.GetSatellite().GarraRioFile = string.Empty;
                return;
            }
            else
            {
                this.lpi("garrariofile", value);
            }
        }
    }
    
    public override string DocumentationFile
    {
        get
        {
            if (this.GetSatellite() != null && this.GetSatellite().DocumentationFile != string.Empty)
            {
                return this.GetSatellite().DocumentationFile;
            }
            return this.a("documentationfile", string.Empty);
        }
        set
        {
            if (this.ChildItems.Length > 0)
            {
                throw new InvalidOperationException("Cannot add item links if node contains child nodes");
            }
            if (this.GetSatellite() != null)
            {
                // A value equal to the base documentation file clears the satellite entry rather
                // than duplicating it.
                if (this.a("documentationfile", string.Empty) != value)
                {
                    this.GetSatellite().DocumentationFile = value;
                    return;
                }
                this.GetSatellite().DocumentationFile = string.Empty;
                return;
            }
            else
            {
                this.lpi("documentationfile", value);
            }
        }
    }
}
