/*
 * Edits the sinc filter's minimum sample size and its on/off flag. LoadSettings copies both from
 * SincFilterSettings.Instance and shows them. The setters record edits and set HasChanged only on
 * a real change. Apply saves both values together only when something changed, and Reset restores
 * the defaults and reloads.
 */
using System.Diagnostics;

internal partial class SincFilterPage : ChangeTrackedPage
{
    private int minimumSampleSize;

    private bool sincFilterActive;

    /// <summary>
    /// The size given here is replaced when LoadSettings runs.
    /// </summary>
    public SincFilterPage(PreferencesDialog preferencesDialog, int size)
    {
        dialog = preferencesDialog;
        minimumSampleSize = size;
    }

    public void LoadSettings()
    {
        minimumSampleSize = SincFilterSettings.Instance.GetMinimumSampleSize();
        dialog.ShowMinimumSampleSize(minimumSampleSize);
        this.sincFilterActive = SincFilterSettings.Instance.GetSincFilterActive();
        dialog.ShowSincFilterActive(this.sincFilterActive);
        HasChanged = false;
    }

    public override void Apply()
    {
        // Skipping unchanged pages avoids saving and logging when nothing was edited.
        if (HasChanged)
        {
            SincFilterSettings.Instance.SaveSettings(minimumSampleSize, sincFilterActive);
            HasChanged = false;
            Log.Write(TraceLevel.Info, "Sin/x filter minimum sample size = " + minimumSampleSize);
            Log.Write(TraceLevel.Info, "Sin/x filter active = " + sincFilterActive);
        }
    }

    public override void Reset()
    {
        SincFilterSettings.Instance.ResetDefaults();
        this.LoadSettings();
    }

    public void SetSincFilterActive(bool active)
    {
        if (sincFilterActive != active)
        {
            sincFilterActive = active;
            HasChanged = true;
        }
    }

    public void SetMinimumSampleSize(int size)
    {
        if (minimumSampleSize != size)
        {
            minimumSampleSize = size;
            HasChanged = true;
        }
    }
}
