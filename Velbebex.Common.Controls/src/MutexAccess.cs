using System.Threading;

/// <summary>
/// Waits on a mutex; a mutex left abandoned by a process that died counts as taken.
/// </summary>
internal static class MutexAccess
{
    public static bool WaitOne(Mutex mutex, int millisecondsTimeout, bool exitContext)
    {
        try
        {
            return mutex.WaitOne(millisecondsTimeout, exitContext);
        }
        catch (AbandonedMutexException)
        {
            return true;
        }
    }
}
