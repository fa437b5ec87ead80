/// <summary>
/// A bit pattern that the binary/hex entry dialog loads into the pattern formatter.
/// </summary>
internal class PatternData
{
}
