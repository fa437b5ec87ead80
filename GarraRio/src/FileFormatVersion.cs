/// <summary>
/// Version of the data file layout; above 2 the current loaders read it, else the legacy ones.
/// </summary>
internal sealed class FileFormatVersion
{
    public const int Current = 3;

    public FileFormatVersion(int version)
    {
        Version = version;
    }

    public int Version { get; private set; }
}
