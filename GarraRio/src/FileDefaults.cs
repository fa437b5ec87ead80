/// <summary>
/// The extension of maths channel files (FileType.Maths in FileTypeDetector).
/// </summary>
internal static class FileDefaults
{
    public const string FileExtension = "psmaths";
}
