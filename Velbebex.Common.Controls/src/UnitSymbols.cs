/// <summary>
/// The unit an EngineeringValue is shown in; Default is no unit at all.
/// </summary>
public class UnitSymbols : EngineeringUnit
{
    public static readonly UnitSymbols Default = new UnitSymbols(string.Empty, string.Empty);

    public UnitSymbols(string fullName, string shortName) : base(fullName, shortName, true)
    {
    }

    public bool IsNone => string.IsNullOrEmpty(ShortName);

    public string Name => ShortName;
}
