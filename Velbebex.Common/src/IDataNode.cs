/*
 * Declares one node of a hierarchical store: child items and collections are created or fetched by
 * path, and named values are read through typed getters that each take a default value and written
 * through per-type SetValue overloads. Node metadata (version, GUID and culture) has its own get
 * and set pairs, apart from the named values. Binary content moves through streams instead of a
 * SetValue overload.
 */
using System;
using System.Globalization;
using System.IO;

/// <summary>
/// One node of a settings or data document: named child items and collections and typed values.
/// </summary>
public interface IDataNode
{
    string Name { get; }
    /// <summary>
    /// A read-only property, separate from the GetVersion and SetVersion pair.
    /// </summary>
    VersionNumber StoreVersion { get; }
    IDataNode CreateItem ( string path );
    IDataNode CreateItemAlways ( string path );
    IDataNode GetItem ( string path );
    IDataCollection CreateCollection ( string path );
    IDataCollection GetCollection ( string path );
    VersionNumber GetVersion ();
    void SetVersion ( VersionNumber version );
    Guid GetGuid ();
    void SetGuid ( Guid guid );
    CultureInfo GetCulture ();
    void SetCulture ( CultureInfo culture );
    bool ContainsKey ( string name );
    string GetString ( string name, string defaultValue );
    bool GetBool ( string name, bool defaultValue );
    int GetInt ( string name, int defaultValue );
    long GetLong ( string name, long defaultValue );
    float GetFloat ( string name, float defaultValue );
    double GetDouble ( string name, double defaultValue );
    decimal GetDecimal ( string name, decimal defaultValue );
    DateTime GetDateTime ( string name, DateTime defaultValue );
    /// <summary>
    /// T is constrained only to struct, so the compiler does not check that T is an enum.
    /// </summary>
    T GetEnum<T> ( String name, T defaultValue ) where T : struct;
    Stream GetBinary ( string name );
    void SetBinary ( string name, Stream stream );
    void SetValue ( string name, DateTime value );
    /// <summary>
    /// Takes any enum boxed as Enum; GetEnum&lt;T&gt; reads it back.
    /// </summary>
    void SetValue ( String name, Enum value );
    void SetValue ( string name, string value );
    void SetValue ( string name, bool value );
    void SetValue ( string name, int value );
    void SetValue ( string name, long value );
    void SetValue ( string name, float value );
    void SetValue ( string name, double value );
    void SetValue ( string name, decimal value );
}
