/// <summary>
/// The series whose vertical axis the marker moves along.
/// </summary>
internal sealed partial class VerticalMarker
{
    private readonly Series axisData;
}
