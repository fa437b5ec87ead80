/// <summary>
/// Where the buffer navigator moves to.
/// </summary>
internal enum BufferPosition
{
    First,
    Previous,
    Next,
    Last
}
