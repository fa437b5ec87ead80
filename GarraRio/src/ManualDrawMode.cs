/// <summary>
/// The AWG editor's drawing tool while a waveform is drawn by hand (0 when none).
/// </summary>
internal enum ManualDrawMode
{
    None,
    Freehand,
    Line
}
