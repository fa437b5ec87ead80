/// <summary>
/// The test store's sync state: whether it holds the publication for pending buffers.
/// </summary>
internal class pT
{
    private volatile bool waiting;

    public bool a()
    {
        return waiting;
    }

    public void SetWaiting(bool value)
    {
        waiting = value;
    }
}
