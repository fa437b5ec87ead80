/*
 * Single shared holder for an integer setting named FilesPreference, with default 1. It offers
 * get, set and reset, plus a changed event and a reset event. Subscription methods are
 * synchronized on the instance, and both events are raised with a null sender.
 */
using Velbebex.Common;
using System;
using System.Runtime.CompilerServices;

internal class PreferenceStore2
{
    /// <summary>
    /// Created once when the type is initialised and shared by all callers.
    /// </summary>
    public static readonly PreferenceStore2 Instance = new PreferenceStore2();
    private readonly StoredSetting<int> countSetting = new StoredSetting<int>("FilesPreference", "FilesPreferenceController", 1, null);
    private EventHandler countChanged;
    private EventHandler countReset;

    public int GetCount()
    {
        return this.countSetting.Value;
    }

    public void SetCount(int value)
    {
        // Writing or resetting the count raises no event here; the reset event comes only from
        // NotifyCountReset.
        this.countSetting.Value = value;
    }

    public void ResetCount()
    {
        this.countSetting.Reset();
    }

    public void NotifyCountReset()
    {
        this.OnCountReset();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddCountChanged(EventHandler handler)
    {
        this.countChanged += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveCountChanged(EventHandler handler)
    {
        this.countChanged -= handler;
    }

    private void OnCountChanged()
    {
        // With no subscribers the delegate is null and nothing is raised.
        if (this.countChanged != null)
        {
            this.countChanged(null, EventArgs.Empty);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddCountReset(EventHandler handler)
    {
        this.countReset += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveCountReset(EventHandler handler)
    {
        this.countReset -= handler;
    }

    private void OnCountReset()
    {
        if (this.countReset != null)
        {
            this.countReset(null, EventArgs.Empty);
        }
    }
}
