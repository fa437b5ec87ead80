/// <summary>
/// Which buffers a save writes.
/// </summary>
internal enum SavePreference
{
    CurrentBuffer,
    AllBuffers
}
