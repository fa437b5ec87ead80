/// <summary>
/// Holds one integer count in a public field that callers change directly.
/// </summary>
internal class SampleCounter
{
    public int Total;
}
