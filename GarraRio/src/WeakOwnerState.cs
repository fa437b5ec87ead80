/*
 * Stores an enabled flag untyped; anything but a boxed true reads as disabled.
 */
using System;

internal class WeakOwnerState
{
    private int ownerId;
    private int generation;
    private WeakReference owner;
    private object state;

    public void SetEnabled(bool enabled)
    {
        state = enabled;
    }

    public bool IsEnabled()
    {
        return state is bool && (bool)state;
    }
}
