/// <summary>
/// The base of the charts drawn beside a graph's axis columns (the legend of toggles).
/// </summary>
internal abstract class ChartBase
{
}
