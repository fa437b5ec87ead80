/// <summary>
/// The test store's sync state: whether it holds the publication for pending buffers.
/// </summary>
internal class TestSyncState
{
    private volatile bool waiting;

    public bool IsWaiting()
    {
        return waiting;
    }

    public void SetWaiting(bool value)
    {
        waiting = value;
    }
}
