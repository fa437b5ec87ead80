/*
 * Caches the system power mode in a single shared instance and tells registered listeners when it
 * changes. The constructor reads the starting mode and subscribes to
 * SystemEvents.PowerModeChanged. Each status-change broadcast re-reads the mode and notifies
 * listeners only if it differs from the cached one. Adding and removing listeners lock on the
 * instance.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Velbebex.Common.Power;
using Microsoft.Win32;

public partial class PowerModeMonitor
{
	public static readonly PowerModeMonitor Instance = new PowerModeMonitor();
	private PowerMode _currentMode;
	private ChangeHandler2<PowerMode> _powerModeChangeHandler;

	private PowerModeMonitor()
	{
		this._currentMode = getCurrentMode();
		SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(this.systemEvents_PowerModeChanged);
	}

	public PowerMode CurrentMode
	{
		get
		{
			return this._currentMode;
		}
	}

	private void systemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
	{
		// Only StatusChange broadcasts are handled; suspend and resume events leave the cached
		// mode alone.
		if (e.Mode == PowerModes.StatusChange)
		{
			PowerMode newPowerMode = getCurrentMode();
			Log2.WriteEntry(TraceLevel.Info, "Power change broadcast: " + this._currentMode, "PowerManagement");
			if (newPowerMode != this._currentMode)
			{
				this.onPowerModeChange(newPowerMode);
			}

			// The cached mode is updated after notification, so CurrentMode still returns the old
			// mode while listeners run.
			this._currentMode = newPowerMode;
		}
	}

	[MethodImplAttribute(MethodImplOptions.Synchronized)]
	public void AddModeChangedListener(ChangeHandler2<PowerMode> e)
	{
		this._powerModeChangeHandler += e;
	}

	[MethodImplAttribute(MethodImplOptions.Synchronized)]
	public void RemoveModeChangedListener(ChangeHandler2<PowerMode> e)
	{
		this._powerModeChangeHandler -= e;
	}

	private void onPowerModeChange(PowerMode e)
	{
		// The delegate is null when no listener is registered.
		if (this._powerModeChangeHandler != null)
		{
			this._powerModeChangeHandler(e);
		}
	}
}
