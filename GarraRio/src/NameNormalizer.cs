using System.Globalization;

/// <summary>
/// The key under which a name is looked up, so names differing only in case or surrounding spaces
/// count as the same.
/// </summary>
internal static class NameNormalizer
{
    public static string GenerateKey(string name)
    {
        return name.Trim().ToUpper(CultureInfo.InvariantCulture);
    }
}
