/// <summary>
/// Holds static per-T state: a lock, a directory and an id counter.
/// </summary>
class TempFileManager<T> where T : struct
{
    static TempFileManager()
    {
        syncRoot = new object();
    }

    private static string directory = null;
    private static long lastId = -1L;
    private static object syncRoot;
}
