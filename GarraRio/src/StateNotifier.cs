/*
 * Holds a stored boolean flag, an optional sample-limit adapter and a Changed handler list. Clear
 * resets both the flag setting and gal. GetFactory forwards to the adapter only when SetProvider
 * has supplied one and returns null otherwise.
 */
using System;
using System.Runtime.CompilerServices;

partial class StateNotifier
{
    public static readonly StateNotifier Default;
    private SampleLimitAdapter limitAdapter = null;
    private readonly StoredSetting<bool> flagSetting;
    private EventHandler changed = null;

    public bool Flag { get { return flagSetting.Value; } }
    public void Clear()
    {
        flagSetting.Reset();
        gal.Reset();
    }

    private SampleLimitAdapter.SampleCountFactory GetFactory(SampleLimitAdapter.SampleCountFactory factory)
    {
        if (limitAdapter == null)
        {
            return null;
        }
        return limitAdapter.a(factory);
    }

    public void SetProvider(SampleLimitAdapter adapter)
    {
        limitAdapter = adapter;
    }

    public void SetFlag(bool value)
    {
        flagSetting.Value = value;
    }

    /// <summary>
    /// Synchronized locks on this instance, so concurrent adds and removes cannot lose a handler.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddChanged(EventHandler handler)
    {
        changed += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveChanged(EventHandler handler)
    {
        changed -= handler;
    }

    private void OnChanged()
    {
        if (changed != null)
        {
            // Handlers receive a null sender and empty event arguments.
            changed(null, EventArgs.Empty);
        }
    }
}
