/*
 * Backs a preferences page for the maximum buffer size, an integer setting with default 20.
 * LoadFromStore reads the setting and shows it through gvk. SetBufferLimit marks the page changed.
 * Apply stores the value, and Reset restores the default before reloading.
 */
using Velbebex;
using Velbebex.Common;
using System.Diagnostics;

internal partial class MeasurementStoreController : ChangeTrackedPage
{
    internal static readonly StoredSetting<int> MaximumBufferSize = new StoredSetting<int>("maximumBufferSize", "measurementstorebuffer", 20, null);
    private int bufferLimit;

    public MeasurementStoreController(PreferencesDialog preferencesDialog)
    {
        this.gvk = preferencesDialog;
        base.HasChanged = false;
    }

    public void LoadFromStore()
    {
        this.bufferLimit = MaximumBufferSize.Value;
        base.HasChanged = false;
        this.gvk.e(this.bufferLimit);
    }

    public void SetBufferLimit(int value)
    {
        // Setting the current value leaves HasChanged untouched. A change sets it, and it stays
        // set even after returning to the loaded value.
        if (this.bufferLimit != value)
        {
            this.bufferLimit = value;
            base.HasChanged = true;
        }
    }

    public override void Apply()
    {
        MaximumBufferSize.Value = this.bufferLimit;
        base.HasChanged = false;
        Log.Write(TraceLevel.Info, "Measurement Store Controller set to " + this.bufferLimit);
    }

    public override void Reset()
    {
        // Reset the setting first so the reload reads the default.
        MaximumBufferSize.Reset();
        this.LoadFromStore();
    }
}
