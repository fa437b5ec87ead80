/// <summary>
/// Which coordinates of a tool-tip location are given; the others are left to the tool tip.
/// </summary>
[System.Flags]
internal enum LocationSpec
{
    None = 0,
    X = 1,
    Y = 2,
    Both = X | Y
}
