using Velbebex.Common.Power;
using Velbebex.GarraRio.Capturing;

internal partial class CaptureRateSettings
{
    /// <summary>
    /// Mains power leaves the rate unlimited by default, battery power takes 10 captures a second;
    /// the power source is followed as it changes.
    /// </summary>
    private CaptureRateSettings()
    {
        this.batteryCaptureRate = new StoredSetting<int>("battery", "capturerate", (int)CaptureRatePerSecond.C10, this.OnRateChanged);
        this.pluginCaptureRate = new StoredSetting<int>("mains", "capturerate", (int)CaptureRatePerSecond.Unlimited, this.OnRateChanged);
        this.powerMode = PowerModeMonitor.Instance.CurrentMode;
        PowerModeMonitor.Instance.AddModeChangedListener(this.SetPowerMode);
    }

    private void OnRateChanged(int rate)
    {
        this.dirty = true;
    }

    /// <summary>
    /// Writes the settings file once a rate has changed; disposing also stops following the power
    /// source.
    /// </summary>
    private void Save(bool disposing)
    {
        if (this.dirty)
        {
            SettingsStore.Save();
            this.dirty = false;
        }
        if (disposing)
        {
            PowerModeMonitor.Instance.RemoveModeChangedListener(this.SetPowerMode);
        }
    }
}
