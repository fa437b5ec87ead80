/*
 * Owns the XmlDocument behind a tree of SettingsItem nodes and moves it to and from streams and
 * files. The root must be the single "settings" element. Loading reads its version attribute, can
 * run a transform and a compatibility check, and then the constructor overwrites that attribute
 * with the version the program applies. The version first read is kept separately. Save writes the
 * whole document as indented UTF-8 XML.
 */
using System;
using System.IO;
using System.Xml;

public class SettingsFile : SettingsItem
{
    //
    // Each IDataNode stores elements stored in an XmlDocument. In order to write
    // that document back we need a link to the XmlDocument, never-the-less the document
    // itself isn't bound directly to an IDataNode, hence this reference.
    //
    private readonly XmlDocument m_xmlDocument;
    private readonly VersionNumber m_originalVersion;

    public static SettingsFile CreateNew ( VersionNumber newVersion )
    {
        var xmlDocument = new XmlDocument ();
        XmlElement rootNode = xmlDocument.CreateElement ( "settings" );
        xmlDocument.AppendChild ( rootNode );
        return new SettingsFile ( rootNode, newVersion, newVersion );
    }

    public static SettingsFile Load ( Stream stream, VersionNumber applyVersion )
    {
        return Load ( stream, false, applyVersion );
    }

    public static SettingsFile Load ( Stream stream, bool allowFutureVersions, VersionNumber applyVersion )
    {
        return Load ( applyVersion, allowFutureVersions, stream, null );
    }

    public static SettingsFile Load ( Stream stream, VersionNumber applyVersion, IVersionTransform transform )
    {
        return Load ( applyVersion, false, stream, transform );
    }

    private static SettingsFile Load ( VersionNumber applyVersion, bool allowFutureVersions, Stream stream, IVersionTransform transform )
    {
        var xmlDocument = new XmlDocument ();
        // With no resolver, external DTDs and entities that the stream references are not fetched.
        xmlDocument.XmlResolver = null;
        try
        {
            xmlDocument.Load ( stream );
            // GetElementsByTagName searches the whole document, so exactly one element named
            // "settings" must exist anywhere, not only at the root.
            XmlNodeList rootNodes = xmlDocument.GetElementsByTagName ( "settings" );
            if ( rootNodes.Count != 1 )
            {
                throw new InvalidSettingsException ( "Root node not found." );
            }

            var rootSettingNode = rootNodes[ 0 ] as XmlElement;
            // ReadStoredVersion returns null for a missing or malformed version attribute, and the
            // IsEqual test turns that into InvalidSettingsException.
            VersionNumber readVersion = ReadStoredVersion ( rootSettingNode );
            if ( VersionNumber.IsEqual ( readVersion, null ) )
            {
                throw new InvalidSettingsException ( "Version number not valid." );
            }

            // The transform runs before the compatibility check and may change the tree or version
            // attributes. The check still uses the readVersion taken before the transform. Allowing
            // future versions skips both; no overload passes a transform then.
            if ( !allowFutureVersions )
            {
                CheckVersions ( transform, applyVersion, readVersion, rootSettingNode );
            }

            return new SettingsFile ( (XmlElement)rootNodes[ 0 ], applyVersion, readVersion );
        }
        catch ( XmlException )
        {
            // Only XML parse errors are translated here; the InvalidSettingsException and
            // SettingsVersionException thrown above pass through unchanged.
            throw new InvalidSettingsException ( "The xml was not valid." );
        }
    }

    private static void CheckVersions ( IVersionTransform transform, VersionNumber applyVersion, VersionNumber readVersion, XmlElement rootSettingNode )
    {
        if ( transform != null )
        {
            transform.DoVersionTransform ( applyVersion, readVersion, rootSettingNode );
        }

        // Throws when the file comes from a newer version that raised the breaking or
        // forward-breaking part. Applying 2.1.0 to a file of 2.2.0 or 3.0.0 throws; applying it to
        // 2.1.7 or 1.9.0 passes.
        if ( applyVersion.IsBreakingUpgradeTo ( readVersion ) == true )
        {
            throw new SettingsVersionException ( applyVersion, readVersion );
        }
    }

    private SettingsFile ( XmlElement rootNode, VersionNumber storeVersion, VersionNumber originalVersion ) : base ( rootNode, storeVersion )
    {
        m_xmlDocument = rootNode.OwnerDocument;
        m_xmlDocument.PreserveWhitespace = true;
        m_originalVersion = originalVersion;
        // The root's version attribute now shows the store version, so a file loaded at 1.0.0 and
        // opened with 2.0.0 saves as 2.0.0, while m_originalVersion still holds 1.0.0.
        WriteStoredVersion ( rootNode, storeVersion );
    }

    public SettingsFile Clone ()
    {
        var copyDocument = new XmlDocument ();
        // Serialising and reparsing gives an independent document, so edits to the clone do not
        // reach this file.
        copyDocument.LoadXml ( m_xmlDocument.OuterXml );
        return new SettingsFile ( copyDocument.DocumentElement, storeVersion, m_originalVersion );
    }

    public VersionNumber CreateNew ()
    {
        // Returns the version recorded when the file was loaded, or the new version for a file
        // made by the static CreateNew.
        return m_originalVersion;
    }

    public void ApplyVersionTransform ( IVersionTransform transform, VersionNumber originalVersion, VersionNumber destinationVersion )
    {
        XmlNodeList rootNodes = m_xmlDocument.GetElementsByTagName ( "settings" );
        if ( rootNodes.Count != 1 )
        {
            throw new InvalidSettingsException ( "Root node not found." );
        }

        var rootSettingNode = rootNodes[ 0 ] as XmlElement;

        // destinationVersion takes the place of the applied version and originalVersion that of
        // the read version, so the same rule as in Load decides whether this throws.
        CheckVersions ( transform, destinationVersion, originalVersion, rootSettingNode );
    }

    public void SaveToFile ( string fileName )
    {
        // FileMode.Create truncates an existing file, and FileShare.None keeps other handles out
        // while writing.
        var stream = File.Open ( fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None );
        try
        {
            Save ( stream );
        }
        finally
        {
            stream.Close ();
        }
    }

    public void Save ( Stream stream )
    {
        var writer = new StreamWriter ( stream, System.Text.Encoding.UTF8 );
        var textWriter = new XmlTextWriter ( writer );
        textWriter.Formatting = Formatting.Indented;
        m_xmlDocument.Save ( textWriter );
    }
}
