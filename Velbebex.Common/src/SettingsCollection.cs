/*
 * Treats the element children of one XML element as an ordered list of settings nodes. Add appends
 * a new child. The indexer, Count and enumeration each run a fresh "*" query, so they see changes
 * made through any other wrapper of the same document. Every returned SettingsItem is a new
 * wrapper over the live element and carries the collection's store version.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

class SettingsCollection : IDataCollection, IEnumerable<IDataNode>
{
    private readonly XmlElement m_collectionElement;
    private readonly VersionNumber m_storeVersion;

    public SettingsCollection ( XmlElement collectionElement, VersionNumber version )
    {
        m_collectionElement = collectionElement;
        m_storeVersion = version;
    }

    // Make sure the element really is a collection
    private static bool DoIsCollection ( XmlElement collectionElement )
    {
        return Boolean.Parse ( collectionElement.GetAttribute ( "collection" ) );
    }

    #region IDataCollection Members

    public VersionNumber StoreVersion
    {
        get { return m_storeVersion; }
    }

    /// <summary>
    /// Names are not checked for duplicates, so adding the same name twice gives two sibling
    /// elements, and the indexer shows both.
    /// </summary>
    public IDataNode Add ( string name )
    {
        XmlDocument document = m_collectionElement.OwnerDocument;
        XmlElement newElement = document.CreateElement ( name );
        m_collectionElement.AppendChild ( newElement );
        return new SettingsItem ( newElement, m_storeVersion );
    }

    public IDataNode this[ int index ]
    {
        get
        {
            // The query runs on each access, so a loop over the indexer from 0 to Count repeats it
            // once per item.
            var childNodes = m_collectionElement.SelectNodes ( "*" );
            // Only element children are selected, so whitespace or comments are skipped.
            var childElement = childNodes[ index ] as XmlElement;
            return new SettingsItem ( childElement, m_storeVersion );
        }
    }

    public int Count
    {
        // This counts only element children.
        get { return m_collectionElement.SelectNodes ( "*" ).Count; }
    }

    #endregion // IDataCollection Members

    #region IEnumerable<IDataNode> Members

    IEnumerator<IDataNode> IEnumerable<IDataNode>.GetEnumerator ()
    {
        // Only element children are selected, so each cast to XmlElement succeeds.
        foreach ( XmlElement element in m_collectionElement.SelectNodes ( "*" ) )
        {
            yield return new SettingsItem ( element, m_storeVersion );
        }
    }

    #endregion

    #region IEnumerable Members

    public IEnumerator GetEnumerator ()
    {
        return ( (IEnumerable<IDataNode>)this ).GetEnumerator ();
    }

    #endregion
}
