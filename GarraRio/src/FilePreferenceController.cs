/*
 * Backs a preferences page for one integer count held in PreferenceStore2.Instance. LoadFromStore
 * reads the count and shows it through gvg. SetPreferenceValue compares the new value against the
 * stored count. Apply writes the value back, and Reset restores the store's default and reloads.
 */
using Velbebex;
using System.Diagnostics;

internal partial class FilePreferenceController : ChangeTrackedPage
{
    private int preferenceValue;

    public FilePreferenceController(PreferencesDialog preferencesDialog)
    {
        this.gvg = preferencesDialog;
        base.HasChanged = false;
    }

    public void LoadFromStore()
    {
        this.preferenceValue = PreferenceStore2.Instance.GetCount();
        this.gvg.c(this.preferenceValue);
        base.HasChanged = false;
    }

    public void SetPreferenceValue(int value)
    {
        this.preferenceValue = value;
        // HasChanged is recomputed against the stored count, so going back to it clears the flag:
        // with 1 stored, setting 3 marks the page changed and setting 1 again clears it.
        base.HasChanged = this.preferenceValue != PreferenceStore2.Instance.GetCount();
    }

    public void NotifyStoreReset()
    {
        // Raises the store's reset event only; the count itself is untouched.
        PreferenceStore2.Instance.NotifyCountReset();
    }

    public override void Apply()
    {
        base.HasChanged = false;
        PreferenceStore2.Instance.SetCount(this.preferenceValue);
        Log.Write(TraceLevel.Info, "File Preference Controller = " + this.preferenceValue);
    }

    public override void Reset()
    {
        PreferenceStore2.Instance.ResetCount();
        this.LoadFromStore();
    }
}
