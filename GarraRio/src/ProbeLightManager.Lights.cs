using System.Collections.Generic;
using Velbebex.Common.Power;

internal partial class ProbeLightManager {
	/// <summary>
	/// The probe settings of the open devices, each told the light state on every change.
	/// </summary>
	private readonly List<IInteractionConfig> pending = new List<IInteractionConfig>();

	public ProbeLightManager() {
		this.mainsLight = SettingsStore.GetInstance().GetBool("devicesettings", "mainsprobelight", true);
		this.batteryLight = SettingsStore.GetInstance().GetBool("devicesettings", "batteryprobelight", false);
		this.powerMode = PowerModeMonitor.Instance.CurrentMode;
		PowerModeMonitor.Instance.AddModeChangedListener(this.OnPowerModeChanged);
	}

	public void Add(IInteractionConfig probes) {
		this.pending.Add(probes);
		this.UpdateLights();
	}

	/// <summary>
	/// The light follows the preference of the current power source.
	/// </summary>
	private void UpdateLights() {
		bool on = this.powerMode == PowerMode.Battery ? this.batteryLight : this.mainsLight;
		foreach (IInteractionConfig probes in this.pending) {
			if (probes.ProbeHasLight && probes.ProbeLightEnabled != on) {
				probes.ConfigureProbeLightEnabled(on);
			}
		}
	}
}
