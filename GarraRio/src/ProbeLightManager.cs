/*
 * Keeps the mains and battery probe light preferences and writes each one to the settings store
 * whenever it is set. It refreshes the lights when a preference or the power mode changes.
 */
using System.Diagnostics;
using Velbebex.Common.Power;

internal partial class ProbeLightManager {
	private bool mainsLight;

	private bool batteryLight;

	private PowerMode powerMode;

	public bool GetMainsLight() {
		return this.mainsLight;
	}

	public void SetMainsLight(bool enabled) {
		// The value is persisted on every call, even when it is unchanged; the lights refresh only
		// when it changes.
		SettingsStore.GetInstance().SetValue("devicesettings", "mainsprobelight", enabled);
		if (this.mainsLight != enabled) {
			this.mainsLight = enabled;
			this.UpdateLights();
		}
	}

	public bool GetBatteryLight() {
		return this.batteryLight;
	}

	public void SetBatteryLight(bool enabled) {
		SettingsStore.GetInstance().SetValue("devicesettings", "batteryprobelight", enabled);
		if (this.batteryLight != enabled) {
			this.batteryLight = enabled;
			this.UpdateLights();
		}
	}

	public void ClearPending() {
		this.pending.Clear();
	}

	public int GetPendingCount() {
		return this.pending.Count;
	}

	private void OnPowerModeChanged(PowerMode mode) {
		Log.Write(TraceLevel.Info, "Probe light manager received power broadcast", "PowerManagement");
		if (this.powerMode != mode) {
			this.powerMode = mode;
			// Lights refresh only when the two preferences differ; when they match, the new mode
			// is just recorded.
			if (this.batteryLight != this.mainsLight) {
				this.UpdateLights();
			}
		}
	}
}
