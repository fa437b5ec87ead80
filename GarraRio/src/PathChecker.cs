/// <summary>
/// Checks a path typed by the user for an alarm action.
/// </summary>
internal static class PathChecker
{
    /// <summary>
    /// True when the path, or a run-program command's part before its arguments, names a file that
    /// exists; a file still to be saved fails, which is why the caller accepts the save actions anyway.
    /// </summary>
    public static bool IsValidSave(string path)
    {
        return ExecutablePathParser.HasExecutable(path);
    }
}
