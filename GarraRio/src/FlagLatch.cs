/*
 * Holds a volatile flag that threads can set, clear and read without locking.
 */
#region FlagLatch
internal class FlagLatch {
    private volatile bool blocking;

    public void Set() {
        this.blocking = true;
    }

    public void Clear() {
        this.blocking = false;
    }

    public bool IsSet() {
        return this.blocking;
    }
}
#endregion
