/// <summary>
/// Reads a mask from a file of one format; null when the file is not of that format.
/// </summary>
interface IMaskParser
{
    Mask Parse(string path);
}
