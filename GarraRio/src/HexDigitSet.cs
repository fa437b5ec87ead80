/// <summary>
/// The digits the binary/hex entry dialog accepts, upper case.
/// </summary>
internal static class HexDigitSet
{
    public const string BinaryDigits = "01";
    public const string HexDigits = "0123456789ABCDEF";
}
