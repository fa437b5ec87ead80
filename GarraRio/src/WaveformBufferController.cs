/*
 * Preference page for the waveform buffer count. LoadFromStore copies the stored setting into the
 * field and the dialog, and Apply writes the field back. Reset restores the default of 32 and
 * reloads, leaving the page clean.
 */
using Velbebex;
using Velbebex.Common;
using System;
using System.Diagnostics;

internal partial class WaveformBufferController : ChangeTrackedPage
{
    /// <summary>
    /// Default waveform buffer count is 32 when nothing is stored.
    /// </summary>
    public static readonly StoredSetting<int> WaveformBufferSetting = new StoredSetting<int>("maxcount", "waveformbuffer", 32, null);
    private int bufferSize;

    public WaveformBufferController(PreferencesDialog preferencesDialog)
    {
        this.gwu = preferencesDialog;
        base.HasChanged = false;
    }

    public void SetWaveformBufferSize(int value)
    {
        // Setting 32 when the field already holds 32 leaves HasChanged as it was.
        if (this.bufferSize != value)
        {
            this.bufferSize = value;
            base.HasChanged = true;
        }
    }

    public void LoadFromStore()
    {
        this.bufferSize = WaveformBufferSetting.Value;
        this.gwu.a(this.bufferSize);
        base.HasChanged = false;
    }

    public override void Apply()
    {
        // The store is written before the flag clears, so a throwing store leaves the page marked
        // changed.
        WaveformBufferSetting.Value = this.bufferSize;
        base.HasChanged = false;
        Log.Write(TraceLevel.Info, "Waveform Buffer Controller = " + this.bufferSize);
    }

    public override void Reset()
    {
        WaveformBufferSetting.Reset();
        this.LoadFromStore();
    }
}
