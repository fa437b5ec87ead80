using System.Collections;

/// <summary>
/// An ordered list of data nodes under one parent node.
/// </summary>
public interface IDataCollection : IEnumerable
{
    VersionNumber StoreVersion { get; }
    IDataNode Add ( string name );
    IDataNode this[ int index ] { get; }
    int Count { get; }
}
