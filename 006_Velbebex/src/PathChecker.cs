using System.IO;

/// <summary>
/// Checks a path typed by the user before a file is written there.
/// </summary>
internal static class PathChecker
{
    /// <summary>
    /// True when the path names a file in a folder that exists.
    /// </summary>
    public static bool IsValidSave(string path)
    {
        string full = Path.GetFullPath(path);
        return !string.IsNullOrEmpty(Path.GetFileName(full)) && Directory.Exists(Path.GetDirectoryName(full));
    }
}
