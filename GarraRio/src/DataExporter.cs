/// <summary>
/// Exports a window's buffers as data files; it reads them through the window's synchroniser.
/// </summary>
internal partial class DataExporter
{
    private readonly BufferSynchroniser synchroniser;

    public DataExporter(BufferSynchroniser synchroniser)
    {
        this.synchroniser = synchroniser;
    }
}
