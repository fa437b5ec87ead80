/// <summary>
/// The side of the plot that a column of vertical axes stands on.
/// </summary>
internal enum AxisSide
{
    Left,
    Right
}
