/// <summary>
/// Horizontal justification of axis label text.
/// </summary>
internal enum TextStyle
{
    Left,
    Right
}
