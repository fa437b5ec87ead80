/*
 * Keeps the current trigger adapter and a pre-trigger calculator for one device model, and ties
 * their attachment to the controller's own. Advanced trigger types come from
 * AdvancedTriggerRegistry and are narrowed by trigger mode in GetAvailableTypes. A requested type
 * outside that list is coerced to plain edge. An adapter whose type the device no longer supports
 * is replaced by a plain edge adapter. Adapters are also translated to trigger mode codes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Velbebex.Common.Dal;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

internal partial class TriggerController : DeviceComponent {
	private readonly AdvancedTriggerAdapter advancedAdapter;

	private readonly PreTriggerCalculator preTriggerCalculator;

	private TriggerAdapterBase triggerAdapter;

	private bool isAttached;

	public static TriggerModeCode ToTriggerMode(TriggerAdapterBase adapter, int channel) {
		TriggerModeCode mode;
		// The checks run in this order, so an adapter with a pulse direction gets code 1 or 2 even
		// if it is also dual threshold. Adapters matching none of the branches throw.
		if (adapter.HasPulseDirection()) {
			int code;
			if (adapter.PulseDirectionAdapter.GetDirection() != 0) {
				code = 2;
			}
			else {
				code = 1;
			}

			mode = (TriggerModeCode)code;
		}
		else if (adapter.IsDualThreshold()) {
			mode = (TriggerModeCode)3;
		}
		else if (adapter.HasThresholdDirection()) {
			mode = FromThresholdDirection(adapter.DirectionAdapter.GetDirection());
		}
		else if (adapter is LogicTriggerAdapter2) {
			mode = (TriggerModeCode)0;
		}
		else if (adapter is DigitalTriggerAdapter) {
			mode = (TriggerModeCode)0;
		}
		else {
			throw new NotImplementedException();
		}

		return mode;
	}

	private static TriggerModeCode FromThresholdDirection(TriggerThresholdDirection direction) {
		TriggerModeCode mode = (TriggerModeCode)1;
		// Any direction outside the listed cases keeps the default code 1.
		switch (direction) {
			case (TriggerThresholdDirection)0:
			case (TriggerThresholdDirection)3:
				mode = (TriggerModeCode)1;
				break;
			case (TriggerThresholdDirection)1:
			case (TriggerThresholdDirection)4:
				mode = (TriggerModeCode)2;
				break;
			case (TriggerThresholdDirection)2:
				mode = (TriggerModeCode)3;
				break;
		}

		return mode;
	}

	private void SetTriggerAdapter(TriggerAdapterBase adapter) {
		// The handler is removed from the old adapter before the swap, so only the current adapter
		// drives OnAdapterChanged. Null is accepted and leaves no adapter subscribed.
		if (this.triggerAdapter != null) {
			this.triggerAdapter.RemoveChangeHandler(new EventHandler(this.OnAdapterChanged));
		}

		this.triggerAdapter = adapter;
		if (this.triggerAdapter != null) {
			this.triggerAdapter.AddChangeHandler(new EventHandler(this.OnAdapterChanged));
		}
	}

	private void ResetToEdgeTrigger() {
		TriggerAdapterBase adapter = TriggerAdapterFactory.Create(AdvancedTriggerType.NonAdvancedEdge, this.deviceModel, true);
		this.SetTriggerAdapter(adapter);
	}

	private AdvancedTriggerType CoerceAdvancedType(AdvancedTriggerType type) {
		AdvancedTriggerType result = AdvancedTriggerType.NonAdvancedEdge;
		// Keeps the type only if GetAvailableTypes yields it, so under trigger mode 4 every
		// advanced type becomes NonAdvancedEdge.
		foreach (AdvancedTriggerType available in this.GetAvailableTypes()) {
			if (type == available) {
				result = type;
				break;
			}
		}

		return result;
	}

	private void ReapplyTriggerAdapter() {
		// Sets the same adapter again, which removes its change handler and adds it back.
		this.SetTriggerAdapter(this.GetTriggerAdapter());
	}

	private void OnAdapterChanged(object sender, EventArgs e) {
		this.triggerAdapter.UpdateState();
	}

	public void SetSampleSource(ISampleSettings source) {
		this.preTriggerCalculator.SetAcquisitionSource(source);
	}

	public bool HasAdvancedChoice() {
		if (!this.isAttached) {
			return false;
		}

		// Counting stops at two, so the lazy enumeration is not run to its end. A device offering
		// only NonAdvancedEdge gives a count of 1 and false.
		int count = 0;
		IEnumerator<AdvancedTriggerType> enumerator = this.GetAvailableTypes().GetEnumerator();
		while (enumerator.MoveNext()) {
			count++;
			if (count > 1) {
				break;
			}
		}

		return count > 1;
	}

	public TriggerAdapterBase GetTriggerAdapter() {
		return this.triggerAdapter;
	}

	public AdvancedTriggerType GetAdvancedType() {
		return this.triggerAdapter.GetAdvancedType();
	}

	public IEnumerable<AdvancedTriggerType> GetAvailableTypes() {
		foreach (AdvancedTriggerType type in AdvancedTriggerRegistry.GetSupportedTypes(this.deviceModel)) {
			// In trigger mode 4 only NonAdvancedEdge passes.
			if (this.deviceModel.TriggerConfig.CurrentMode == (TriggerMode)4 && type != AdvancedTriggerType.NonAdvancedEdge) {
				continue;
			}

			yield return type;
		}
	}

	private void UpdateAttachment() {
		this.UpdateCalculatorAttachment();
		this.UpdateAdapterAttachment();
	}

	public PreTriggerCalculator GetPreTriggerCalculator() {
		return this.preTriggerCalculator;
	}

	private void UpdateCalculatorAttachment() {
		if (!this.preTriggerCalculator.IsAttached && this.isAttached) {
			this.preTriggerCalculator.AttachToDeviceModel();
		}
		else if (this.preTriggerCalculator.IsAttached && !this.isAttached) {
			this.preTriggerCalculator.DetachFromDeviceModel();
		}
	}

	private void UpdateAdapterAttachment() {
		// Acts only when the adapter's state differs from the controller's. triggerAdapter must be
		// set, because it is read without a null check.
		if (!this.triggerAdapter.IsAttached && this.isAttached) {
			this.triggerAdapter.AttachToDeviceModel();
		}
		else if (this.triggerAdapter.IsAttached && !this.isAttached) {
			this.triggerAdapter.DetachFromDeviceModel();
		}
	}

	private void ValidateAdvancedType() {
		AdvancedTriggerType supported = AdvancedTriggerType.NonAdvancedEdge;
		// Checks against the registry alone, not GetAvailableTypes, so the trigger mode never
		// causes a reset here.
		foreach (AdvancedTriggerType type in AdvancedTriggerRegistry.GetSupportedTypes(this.deviceModel)) {
			if (this.triggerAdapter.GetAdvancedType() == type) {
				supported = type;
				break;
			}
		}

		// A plain edge adapter is never replaced; an advanced one is replaced only when the
		// registry no longer lists its type for this device.
		if (this.triggerAdapter.GetAdvancedType() != AdvancedTriggerType.NonAdvancedEdge && supported == AdvancedTriggerType.NonAdvancedEdge) {
			this.ResetToEdgeTrigger();
		}
	}

	public bool IsAttached {
		get {
			return this.isAttached;
		}
	}

	/// <summary>
	/// If the adapter's main source is this channel and it is no longer among the trigger sources,
	/// the trigger is dropped to mode 0 and plain edge, moved to the first remaining source if one
	/// exists. Logic adapters instead mark the channel unused.
	/// </summary>
	public void SetMainSource(int channel) {
		if (this.GetTriggerAdapter() != null) {
			if (this.GetTriggerAdapter().HasMainSource && this.GetTriggerAdapter().MainSource == channel) {
				// A null collection counts as no sources: the trigger is reset and no source is
				// assigned.
				ReadOnlyCollection<int> sources = this.deviceModel.TriggerConfig.SourceChannels;
				if (sources == null || sources.IndexOf(channel) < 0) {
					this.deviceModel.TriggerConfig.Mode = 0;
					this.SetAdvancedType(AdvancedTriggerType.NonAdvancedEdge);
					if (sources != null && sources.Count > 0) {
						// GetTriggerAdapter is read again here, so the source goes to whatever
						// adapter SetAdvancedType left in place.
						this.GetTriggerAdapter().SetSources(new int[] {
							sources[0]
						});
					}
				}
			}
			else if (this.GetTriggerAdapter().UsesLogicAdapter()) {
				// Reached when the adapter has no main source or its main source is another
				// channel.
				this.GetTriggerAdapter().SimpleLogicAdapter.SetState(channel, false);
			}
		}
	}
}
