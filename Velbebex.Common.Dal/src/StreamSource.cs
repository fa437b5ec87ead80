using System.Windows.Forms;

/// <summary>
/// Runs work that settings changes queue.
/// </summary>
public static class StreamSource
{
    /// <summary>
    /// Runs the work now, on the caller's thread.
    /// </summary>
    public static void a(MethodInvoker work)
    {
        work();
    }
}
