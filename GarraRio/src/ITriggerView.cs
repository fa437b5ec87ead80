/*
 * View contract for trigger settings: filling channel, mode, direction, delay and rapid-count
 * controls, enabling or disabling each control group, showing the delay control and refreshing all
 * controls. SuppressEvents is write-only, so callers cannot read its state back.
 */
using System.Collections;
using System.Collections.ObjectModel;
using Velbebex.Common.Dal;

internal interface ITriggerView
{
	void PopulateChannels(IList channels, int index);

	void PopulateModes(ReadOnlyCollection<TriggerMode> modeChoices, int index);

	void PopulateDirection(TriggerThresholdDirection direction);

	void PopulateDelayTriggerSwitch(bool isDelayed);

	void PopulateRapid(int numElements);

	void AdvancedTriggersEnabled(bool enabled);

	void ModeEnabled(bool enabled);

	void SourceEnabled(bool enabled);

	void DirectionsEnabled(bool enabled);

	void ThresholdEnabled(bool enabled);

	void PreTriggerEnabled(bool enabled);

	void PostTriggerEnabled(bool enabled);

	void DelayEnabled(bool enabled);

	void RapidEnabled(bool enabled);

	void SetDelayVisible(bool visible);

	bool SuppressEvents { set; }

	void UpdateControls();
}
