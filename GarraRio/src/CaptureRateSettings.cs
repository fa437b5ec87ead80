/*
 * Holds the process-wide capture-rate settings, with separate stored rates for mains and battery
 * power. CurrentIntervalMs turns the rate for the current power mode into a frame interval.
 * Dispose saves with true. The finalizer saves with false only when Dispose was never called.
 */
using System;
using Velbebex.Common.Power;
using Velbebex.GarraRio.Capturing;
using Velbebex.GarraRio.Properties;

#region CaptureRateSettings

internal partial class CaptureRateSettings : IDisposable {
    ~CaptureRateSettings() {
        this.Save(false);
    }

    /// <summary>
    /// Picks the battery rate when powerMode is Battery and the mains rate otherwise, then uses
    /// roughly 1000 / rate. For example, C20 gives 50 ms and C30 gives 33 ms. Any other value falls
    /// back to 25 ms.
    /// </summary>
    internal static int CurrentIntervalMs() {
        switch ((CaptureRatePerSecond)(Instance.powerMode == PowerMode.Battery
                                           ? Instance.batteryCaptureRate.Value
                                           : Instance.pluginCaptureRate.Value)) {
            case CaptureRatePerSecond.C5:
                return 200;
            case CaptureRatePerSecond.C10:
                return 100;
            case CaptureRatePerSecond.C20:
                return 50;
            case CaptureRatePerSecond.C30:
                return 33;
        }
        return 25;
    }

    public void SetMainsRate(CaptureRatePerSecond value) {
        this.pluginCaptureRate.Value = (int) value;
    }

    public void SetBatteryRate(CaptureRatePerSecond value) {
        this.batteryCaptureRate.Value = (int) value;
    }

    public CaptureRatePerSecond MainsRate {
        get { return (CaptureRatePerSecond) this.pluginCaptureRate.Value; }
    }

    public CaptureRatePerSecond BatteryRate {
        get { return (CaptureRatePerSecond) this.batteryCaptureRate.Value; }
    }

    /// <summary>
    /// Removes both stored values, so reads return each setting's default.
    /// </summary>
    public void ResetRates() {
        this.batteryCaptureRate.Reset();
        this.pluginCaptureRate.Reset();
    }

    private void SetPowerMode(PowerMode value) {
        this.powerMode = value;
    }

    public void Dispose() {
        this.Save(true);
        GC.SuppressFinalize(this);
    }

    public static readonly CaptureRateSettings Instance = new CaptureRateSettings();
    private PowerMode powerMode;
    private bool dirty;
    private readonly StoredSetting<int> batteryCaptureRate;
    private readonly StoredSetting<int> pluginCaptureRate;

}
#endregion
