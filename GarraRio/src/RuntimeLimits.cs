internal static partial class RuntimeLimits
{
    /// <summary>
    /// These static readonly fields can be assigned only by a static initializer or a static
    /// constructor of this class.
    /// </summary>
    private static readonly int _limit;
    private static readonly FileFormatVersion _fileFormatVersion;

    public static int Limit
    {
        get { return _limit; }
    }

    public static FileFormatVersion FileFormatVersion
    {
        get { return _fileFormatVersion; }
    }
}
