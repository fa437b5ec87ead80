/*
 * Reads and writes typed settings on one XmlElement and reaches child elements by slash-separated
 * paths. Each value lives in a child element named after its key: text and numbers go in a "value"
 * attribute, and binary data goes in a gzip-compressed, Base64 text node. Version, guid and
 * culture are attributes on the node itself. Path segments and value names go to SelectNodes, so
 * they are XPath expressions and the first match wins. Values are written in invariant form, and
 * most getters fall back to the caller's default when a value is absent or does not parse.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Xml;

public class SettingsItem : IDataNode, ISettingsNode
{
    /// <summary>
    /// The wrapped element; every SettingsItem over the same element edits the same shared
    /// XmlDocument.
    /// </summary>
    protected readonly XmlElement element;
    /// <summary>
    /// Handed to every item and collection created from this node; GetVersion reads the element's
    /// own attribute instead.
    /// </summary>
    protected readonly VersionNumber storeVersion;

    public SettingsItem ( XmlElement itemElement, VersionNumber storeVersion )
    {
        element = itemElement;
        this.storeVersion = storeVersion;
    }

    protected XmlElement ResolvePath ( string path, bool createIfMissing, bool throwOnItemExisting )
    {
        return ResolvePath ( path, createIfMissing, throwOnItemExisting, element );
    }

    private static XmlElement ResolvePath ( string path, bool createIfMissing, bool throwOnItemExisting, XmlElement item )
    {
        //
        // When throwOnItemExiting is set, createIfMissing will be true, there would otherwise be 
        // no way to throw trying to setup an existing item.

        string[] itemNames = path.Split ( '/' );
        bool anyCreated = true;

        XmlElement curElement = item;
        int remaining = itemNames.Length;
        // For "a/b/c" each segment is looked up under the element found for the one before, so "b"
        // is searched only inside "a". With creation on, a missing "a" is made first, then "b" and
        // "c" inside it.
        foreach ( string name in itemNames )
        {
            remaining--;
            XmlElement element = DoFind ( curElement, name );
            if ( element == null )
            {
                if ( createIfMissing == false )
                {
                    anyCreated = false;
                    break;
                }
                //
                // Create the new element
                //
                element = DoCreateElement ( name, item );
                //
                // And attach it to its parent
                //
                curElement.AppendChild ( element );
            }
            else if ( throwOnItemExisting == true && remaining == 0 )
            {
                // Only an existing last segment triggers this. So CreateItem on "a/b" does not
                // throw when "a" exists but "b" does not.
                throw new DuplicateItemException ( "The settings item already exists." );
            }
            // Descends one level; after the loop curElement is the element named by the final
            // segment.
            curElement = element;
        }
        //
        // If there were missing nodes when createIfMissing was false the
        // function failed, and we should return a fail
        //
        if ( anyCreated == false )
        {
            return null;
        }

        return curElement;
    }

    //
    // DoCreateElement is a private helper function that creates a blank 'settings' XmlElement in the
    // context of the current owner document
    //
    private static XmlElement DoCreateElement ( string name, XmlElement contextElement )
    {
        XmlDocument document = contextElement.OwnerDocument;
        XmlElement element = document.CreateElement ( name );
        return element;
    }

    //
    // ReadStoredVersion converts the version attribute of an XmlElement, if there
    // is one, to a procedural version. It does not check that the version attribute is valid
    //
    protected static VersionNumber ReadStoredVersion ( XmlElement itemElement )
    {
        // GetAttribute gives an empty string when the attribute is missing, and Parse rejects an
        // empty string with FormatException, so a missing version also yields null.
        string versionAttribute = itemElement.GetAttribute ( "version" );
        VersionNumber storeVersion = null;
        try
        {
            storeVersion = VersionNumber.Parse ( versionAttribute );
        }
        catch ( FormatException )
        {
            //
            // If an exception occurs we will return a null version.
            //
        }
        return storeVersion;
    }

    //
    // WriteStoredVersion sets the specified item version in the xml string. It does
    // not perform any validation of the version.
    //
    protected static void WriteStoredVersion ( XmlElement itemElement, VersionNumber storeVersion )
    {
        // VersionNumber.ToString always writes three parts, so a stored "1" is rewritten as
        // "1.0.0".
        itemElement.SetAttribute ( "version", storeVersion.ToString () );
    }

    //
    // DoGetValue gets an XmlElement from an item and returns its 'value' 
    // attribute.
    //
    private string DoGetValue ( string name )
    {
        // A found element with no "value" attribute gives an empty string, not null. ContainsKey
        // is therefore true for it, including elements written only by SetBinary.
        XmlElement valueElement = DoFind ( element, name );
        string retval = null;
        if ( valueElement != null )
        {
            retval = valueElement.GetAttribute ( "value" );
        }
        return retval;
    }

    //
    // DoSetValue sets a value (key attribute pair) from an item without checking the parameters
    // at all.
    //
    private void DoSetValue ( string name, string value )
    {
        // Reuses the first element matching name, or else appends a new child called name;
        // CreateElement accepts only a valid XML element name.
        XmlElement valueElement = DoFind ( element, name );
        if ( valueElement == null )
        {
            XmlDocument document = element.OwnerDocument;
            valueElement = document.CreateElement ( name );
            element.AppendChild ( valueElement );
        }
        valueElement.SetAttribute ( "value", value );
    }

    private static bool DoGetIsBinary ( XmlElement itemElement )
    {
        string binaryAttribute = itemElement.GetAttribute ( "binary" );
        bool retval = false;
        if ( ( binaryAttribute != null ) && ( binaryAttribute.Length > 0 ) )
        {
            try
            {
                retval = bool.Parse ( binaryAttribute );
            }
            catch ( FormatException )
            {
                // retval continues to be false
            }
        }
        return retval;
    }

    private Stream DoGetBinary ( string name )
    {
        XmlElement valueElement = DoFind ( element, name );
        // A stream is returned even when nothing is stored: a missing element or empty text gives
        // an empty stream.
        var stream = new MemoryStream ();
        if ( valueElement != null )
        {
            XmlText textNode = null;
            // Only the first text child is read; other child nodes are skipped.
            foreach ( XmlNode node in valueElement.ChildNodes )
            {
                textNode = node as XmlText;
                if ( textNode != null )
                {
                    break;
                }
            }
            string encodedText = textNode == null ? string.Empty : textNode.Value;

            if ( encodedText != null && encodedText.Length > 0 )
            {
                // Text that is not valid Base64 makes FromBase64String throw FormatException,
                // which is not caught here.
                byte[] compressedData = Convert.FromBase64String ( encodedText );
                var compressedStream = new MemoryStream ( compressedData );

                using ( var zipStream = new ICSharpCode.SharpZipLib.GZip.GZipInputStream ( compressedStream ) )
                {
                    var buffer = new byte[ 4096 ];
                    int bytesRead;

                    // Copies the decompressed bytes in 4096-byte chunks until Read returns 0.
                    do
                    {
                        bytesRead = zipStream.Read ( buffer, 0, 4096 );

                        if ( bytesRead > 0 )
                        {
                            stream.Write ( buffer, 0, bytesRead );
                        }
                    } while ( bytesRead > 0 );
                }
            }
        }
        // Rewound so the caller reads from the first decompressed byte.
        stream.Seek ( 0, SeekOrigin.Begin );
        return stream;
    }

    private void DoSetBinary ( string name, Stream stream )
    {
        byte[] buffer = StreamUtil.ToMaximumBuffer ( stream );

        var compressedStream = new MemoryStream ();

        var zipStream = new ICSharpCode.SharpZipLib.GZip.GZipOutputStream ( compressedStream );
        zipStream.Write ( buffer, 0, buffer.Length );
        // Finish writes the gzip trailer, so the compressed bytes are complete before they are
        // read back.
        zipStream.Finish ();

        byte[] compressedData = StreamUtil.ToMaximumBuffer ( compressedStream );
        string encodedText = Convert.ToBase64String ( compressedData );

        XmlDocument document = element.OwnerDocument;
        XmlElement valueElement = DoFind ( element, name );
        if ( valueElement == null )
        {
            valueElement = document.CreateElement ( name );
            element.AppendChild ( valueElement );
        }
        // The binary flag goes on the value element as an attribute, while the Base64 text goes in
        // a text node rather than the value attribute.
        valueElement.SetAttribute ( "binary", bool.TrueString );
        XmlText data = document.CreateTextNode ( encodedText );
        // Any old text nodes are removed first, so the new text node is the one DoGetBinary reads.
        for ( int i = valueElement.ChildNodes.Count - 1; i >= 0; i-- )
        {
            if ( valueElement.ChildNodes[ i ] is XmlText )
            {
                valueElement.RemoveChild ( valueElement.ChildNodes[ i ] );
            }
        }
        valueElement.AppendChild ( data );
    }

    private static XmlElement DoFind ( XmlElement element, string path )
    {
        // path is evaluated as XPath relative to element; if the first match is not an element,
        // for example an attribute, the result is null.
        XmlNodeList xmlNodeList = element.SelectNodes ( path );
        if ( xmlNodeList.Count == 0 )
        {
            return null;
        }

        return xmlNodeList[ 0 ] as XmlElement;
    }

    #region IDataNode Members

    public string Name
    {
        get { return element.Name; }
    }

    public VersionNumber StoreVersion
    {
        get { return storeVersion; }
    }

    public IDataNode CreateItem ( string path )
    {
        // Throws DuplicateItemException when the last segment already exists. If it did not throw, the
        // path is always created, so the element is never null here.
        var element = ResolvePath ( path, true, true );
        return new SettingsItem ( element, storeVersion );
    }

    public IDataNode CreateItemAlways ( string path )
    {
        // Existing segments are reused and missing ones created, so this never throws for an
        // existing item and always returns the deepest element of the path.
        var element = ResolvePath ( path, true, false );
        return new SettingsItem ( element, storeVersion );
    }

    public IDataNode GetItem ( string path )
    {
        // Any missing segment makes ResolvePath return null, and that null is passed on instead of
        // a wrapper.
        var element = ResolvePath ( path, false, false );
        if ( element != null )
        {
            return new SettingsItem ( element, storeVersion );
        }
        return null;
    }

    public IDataCollection CreateCollection ( string path )
    {
        SettingsCollection collection = null;
        // Throws DuplicateItemException when the last segment exists, as CreateItem does; the new
        // element gets a "collection" attribute of "True".
        var itemElement = ResolvePath ( path, true, true, element );
        if ( itemElement != null )
        {
            itemElement.SetAttribute ( "collection", bool.TrueString );
            collection = new SettingsCollection ( itemElement, storeVersion );
        }
        return collection;
    }

    public IDataCollection GetCollection ( string path )
    {
        // The "collection" attribute is not checked, so any existing element can be opened as a
        // collection of its element children.
        var itemElement = ResolvePath ( path, false, false, element );
        if ( itemElement != null )
        {
            return new SettingsCollection ( itemElement, storeVersion );
        }
        return null;
    }

    public VersionNumber GetVersion ()
    {
        // Reads the version attribute of this element itself, which may differ from storeVersion;
        // null if it is absent or malformed.
        return ReadStoredVersion ( element );
    }

    public void SetVersion ( VersionNumber version )
    {
        WriteStoredVersion ( element, version );
    }

    public Guid GetGuid ()
    {
        // A missing attribute reads as an empty string, which the Guid constructor rejects with
        // FormatException, so Guid.Empty is returned.
        string guidString = element.GetAttribute ( "guid" );
        try
        {
            return new Guid ( guidString );
        }
        catch ( FormatException )
        {
            return Guid.Empty;
        }
    }

    public void SetGuid ( Guid guid )
    {
        element.SetAttribute ( "guid", guid.ToString () );
    }

    public CultureInfo GetCulture ()
    {
        string cultureString = element.GetAttribute ( "culture" );
        CultureInfo retval = null;
        // A name the runtime does not recognise raises ArgumentException (CultureNotFoundException
        // derives from it), leaving null.
        if ( ( cultureString != null ) && ( cultureString.Length > 0 ) )
        {
            try
            {
                retval = new CultureInfo ( cultureString );
            }
            catch ( ArgumentException )
            {
            }
        }
        return retval;
    }

    public void SetCulture ( CultureInfo culture )
    {
        // CultureInfo.ToString returns the culture name, such as "en-US", which GetCulture parses
        // back; the invariant culture has an empty name and so reads back as null.
        element.SetAttribute ( "culture", culture.ToString () );
    }

    public bool ContainsKey ( string name )
    {
        return ( DoGetValue ( name ) != null );
    }

    public string GetString ( string name, string defaultValue )
    {
        string retval = DoGetValue ( name );
        if ( retval == null )
        {
            retval = defaultValue;
        }
        return retval;
    }

    public bool GetBool ( string name, bool defaultValue )
    {
        string valueString = DoGetValue ( name );
        bool retval = defaultValue;
        // TryParse writes false to retval when it fails, so the default has to be restored
        // afterwards.
        if ( ( valueString != null ) && ( bool.TryParse ( valueString, out retval ) == false ) )
        {
            retval = defaultValue;
        }
        return retval;
    }

    public int GetInt ( string name, int defaultValue )
    {
        string valueString = DoGetValue ( name );
        int retval = defaultValue;
        // Same pattern: a failed TryParse leaves 0 in retval, so "abc" returns defaultValue, not
        // 0. This overload parses with the current culture.
        if ( ( valueString != null ) && ( int.TryParse ( valueString, out retval ) == false ) )
        {
            retval = defaultValue;
        }
        return retval;
    }

    public long GetLong ( string name, long defaultValue )
    {
        string valueString = DoGetValue ( name );
        long retval = defaultValue;
        if ( ( valueString != null ) && ( long.TryParse ( valueString, out retval ) == false ) )
        {
            retval = defaultValue;
        }
        return retval;
    }

    public float GetFloat ( string name, float defaultValue )
    {
        string valueString = DoGetValue ( name );
        float retval = defaultValue;
        // NumberStyles.Any with the invariant culture accepts the "." decimal separator that
        // SetValue(float) writes, whatever the machine's culture.
        if ( ( valueString != null ) && ( float.TryParse ( valueString, NumberStyles.Any, CultureInfo.InvariantCulture, out retval ) == false ) )
        {
            retval = defaultValue;
        }
        return retval;
    }

    public double GetDouble ( string name, double defaultValue )
    {
        string valueString = DoGetValue ( name );
        double retval = defaultValue;
        if ( ( valueString != null ) && ( double.TryParse ( valueString, NumberStyles.Any, CultureInfo.InvariantCulture, out retval ) == false ) )
        {
            retval = defaultValue;
        }
        return retval;
    }

    public decimal GetDecimal ( string name, decimal defaultValue )
    {
        string valueString = DoGetValue ( name );
        decimal retval = defaultValue;
        if ( ( valueString != null ) && ( decimal.TryParse ( valueString, NumberStyles.Any, CultureInfo.InvariantCulture, out retval ) == false ) )
        {
            retval = defaultValue;
        }
        return retval;
    }

    public DateTime GetDateTime ( string name, DateTime defaultValue )
    {
        string valueString = DoGetValue ( name );
        DateTime retval = defaultValue;
        // Round-trips with SetValue(DateTime), which writes every tick in an invariant sortable
        // form. The Kind of the value is not preserved.
        if ( ( valueString != null ) && ( DateTime.TryParse ( valueString, CultureInfo.InvariantCulture, DateTimeStyles.None, out retval ) == false ) )
        {
            retval = defaultValue;
        }
        return retval;
    }

    public T GetEnum<T> ( String name, T defaultValue ) where T : struct
    {
        // The struct constraint still lets non-enum structs through, so this runtime check rejects
        // them.
        if ( typeof ( T ).IsEnum == false )
        {
            throw new ArgumentException ( "Non Enum types cannot be used with GetEnum" );
        }

        var valueString = DoGetValue ( name );
        T retval = defaultValue;
        if ( valueString != null )
        {
            try
            {
                // Case-insensitive, so "red" matches a member named Red. Unlike the other getters,
                // an unrecognised name throws InvalidDataException instead of returning the
                // default.
                retval = (T)Enum.Parse ( typeof ( T ), valueString, true );
            }
            catch ( FormatException )
            {
                throw new InvalidDataException ();
            }
            catch ( ArgumentException )
            {
                throw new InvalidDataException ();
            }
        }
        return retval;
    }

    public Stream GetBinary ( string name )
    {
        return DoGetBinary ( name );
    }

    public void SetBinary ( string name, Stream stream )
    {
        DoSetBinary ( name, stream );
    }

    public void SetValue ( string name, DateTime value )
    {
        DoSetValue ( name, value.ToString ( "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffff", CultureInfo.InvariantCulture ) );
    }

    public void SetValue ( String name, Enum value )
    {
        // Enum.ToString writes the member name, which GetEnum parses back case-insensitively.
        DoSetValue ( name, value.ToString () );
    }

    public void SetValue ( string name, string value )
    {
        DoSetValue ( name, value );
    }

    public void SetValue ( string name, bool value )
    {
        // bool.ToString writes "True" or "False", which bool.TryParse in GetBool accepts.
        DoSetValue ( name, value.ToString ( CultureInfo.InvariantCulture ) );
    }

    public void SetValue ( string name, int value )
    {
        DoSetValue ( name, value.ToString ( CultureInfo.InvariantCulture ) );
    }

    public void SetValue ( string name, long value )
    {
        DoSetValue ( name, value.ToString ( CultureInfo.InvariantCulture ) );
    }

    public void SetValue ( string name, float value )
    {
        DoSetValue ( name, value.ToString ( CultureInfo.InvariantCulture ) );
    }

    public void SetValue ( string name, double value )
    {
        DoSetValue ( name, value.ToString ( CultureInfo.InvariantCulture ) );
    }

    public void SetValue ( string name, decimal value )
    {
        DoSetValue ( name, value.ToString ( CultureInfo.InvariantCulture ) );
    }

    #endregion // IDataNode Members

    #region ISettingsNode Members

    XmlElement ISettingsNode.Xml
    {
        get { return element; }
    }

    void ISettingsNode.Delete ()
    {
        // Removes this element and everything below it from its parent; other wrappers of it then
        // point at a detached element.
        element.ParentNode.RemoveChild ( element );
    }

    void ISettingsNode.DeleteValue ( string name )
    {
        // Removes only the first element matching name; any later matches stay.
        var valueElement = DoFind ( element, name );
        if ( valueElement != null )
        {
            element.RemoveChild ( valueElement );
        }
    }

    #endregion
}
