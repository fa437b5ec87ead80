/*
 * View contract for displaying and selecting the power mode, listing capture rates and setting the
 * current one, and enabling the probe light.
 */
using Velbebex.Common.Power;
using Velbebex.GarraRio.Capturing;

internal interface IPowerModeView
{
	void DisplayPowerMode(PowerMode powerMode);

	void PopulateRates(CaptureRatePerSecond[] rates);

	void SetCaptureRate(CaptureRatePerSecond rate);

	void SetProbeLightEnabled(bool enabled);

	void SetPowerModeSelection(PowerMode powerMode);
}
