/// <summary>
/// Region type named in a .mf mask file; selects which vertex set of a MaskRegion is filled.
/// </summary>
internal enum RegionType
{
    Polygon,
    Outline,
    Hatch
}
