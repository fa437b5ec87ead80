/*
 * Backs a preferences page for the collection time unit, a bool setting stored as useRealTime with
 * default true. LoadFromSettings reads the setting and pushes it to the dialog.
 * SetCollectionTimeUnit marks the page changed. Apply writes the value back and clears the flag,
 * and Reset restores the setting's default before reloading. A static event lets other code
 * subscribe to time unit changes.
 */
using Velbebex;
using Velbebex.Common;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal partial class CollectionTimeUnitController : ChangeTrackedPage
{
    /// <summary>
    /// Static, so one subscriber list serves every instance. Synchronized on these static methods
    /// locks the type object, so adds and removes from different threads don't race.
    /// </summary>
    private static EventHandler timeUnitChanged;
    public static readonly StoredSetting<bool> TimeUnitSetting = new StoredSetting<bool>("useRealTime", "collectiontime", true, null);
    private bool useRealTime;

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void AddTimeUnitChanged(EventHandler handler)
    {
        timeUnitChanged += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void RemoveTimeUnitChanged(EventHandler handler)
    {
        timeUnitChanged -= handler;
    }

    private static void RaiseTimeUnitChanged()
    {
        // With no subscribers the field is null and nothing is raised. Because the event is
        // static, the sender is null.
        if (timeUnitChanged != null)
        {
            timeUnitChanged(null, EventArgs.Empty);
        }
    }

    public CollectionTimeUnitController(PreferencesDialog preferencesDialog)
    {
        this.guz = preferencesDialog;
        base.HasChanged = false;
    }

    public void SetCollectionTimeUnit(bool value)
    {
        // Only a differing value sets HasChanged, and returning to the loaded value doesn't clear
        // it: loaded true, set false, then set true still leaves HasChanged true.
        if (this.useRealTime != value)
        {
            this.useRealTime = value;
            base.HasChanged = true;
        }
    }

    public void LoadFromSettings()
    {
        this.useRealTime = TimeUnitSetting.Value;
        // The loaded value is pushed to the dialog through guz before the flag is cleared.
        this.guz.a(this.useRealTime);
        base.HasChanged = false;
    }

    public override void Apply()
    {
        TimeUnitSetting.Value = this.useRealTime;
        base.HasChanged = false;
        Log.Write(TraceLevel.Info, "Collection Time Unit Controler = " + this.useRealTime);
    }

    public override void Reset()
    {
        // Restore the setting's default first so that LoadFromSettings reads it back into the
        // field and the dialog.
        TimeUnitSetting.Reset();
        this.LoadFromSettings();
    }
}
