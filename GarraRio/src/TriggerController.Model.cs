using System.Collections.Generic;
using Velbebex.Common.Dal;
using Velbebex.GarraRio.DeviceConfiguration.Adapters.TriggerAdapters;

internal partial class TriggerController {
	private readonly IDeviceModel deviceModel;

	/// <summary>
	/// Starts on the plain edge trigger, taking over the device's threshold settings.
	/// </summary>
	public TriggerController(IDeviceModel deviceModel, IConfigurationSource configurationSource, ISampleSettings sampleSettings) {
		this.deviceModel = deviceModel;
		this.advancedAdapter = new AdvancedTriggerAdapter();
		this.preTriggerCalculator = new PreTriggerCalculator(deviceModel, configurationSource, sampleSettings);
		this.SetTriggerAdapter(TriggerAdapterFactory.Create(AdvancedTriggerType.NonAdvancedEdge, deviceModel, false));
	}

	/// <summary>
	/// A controller over another model with this one's trigger type and sources.
	/// </summary>
	public TriggerController CloneFor(IDeviceModel model, IConfigurationSource configurationSource, ISampleSettings sampleSettings) {
		TriggerController clone = new TriggerController(model, configurationSource, sampleSettings);
		clone.SetAdvancedType(this.GetAdvancedType());
		clone.GetTriggerAdapter().SetSources(this.triggerAdapter.GetSources());
		return clone;
	}

	/// <summary>
	/// Raised when a level is set on the graph (a threshold handle dropped) or read under a new probe,
	/// or the pre-trigger follows a new interval, for the toolbar to show it.
	/// </summary>
	public event System.EventHandler LevelsChanged;

	public void OnLevelsChanged() {
		if (this.LevelsChanged != null) {
			this.LevelsChanged(this, System.EventArgs.Empty);
		}
	}

	public TriggerConfiguration TriggerConfig {
		get {
			return (TriggerConfiguration)this.deviceModel.TriggerConfig;
		}
	}

	public void AttachToDeviceModel() {
		this.isAttached = true;
		this.ValidateAdvancedType();
		this.UpdateAttachment();
	}

	public void DetachFromDeviceModel() {
		this.isAttached = false;
		this.UpdateAttachment();
	}

	/// <summary>
	/// The new type's adapter takes over the sources of the old one where it can.
	/// </summary>
	public void SetAdvancedType(AdvancedTriggerType type) {
		type = this.CoerceAdvancedType(type);
		if (type == this.GetAdvancedType()) {
			return;
		}

		TriggerAdapterBase old = this.triggerAdapter;
		if (old.IsAttached) {
			old.DetachFromDeviceModel();
		}

		TriggerAdapterBase adapter = this.advancedAdapter.GetAdapter(type, this.deviceModel);
		adapter.SetSources(old.GetSources());
		this.SetTriggerAdapter(adapter);
		this.UpdateAdapterAttachment();
	}

	/// <summary>
	/// The device's sources offering the capabilities: the logic analyser source for digital,
	/// otherwise the trigger sources having each capability asked for.
	/// </summary>
	public static IEnumerable<int> GetSources(IDeviceModel model, SourceCapabilities capabilities) {
		ITriggerConfig config = model.TriggerConfig;
		if ((capabilities & SourceCapabilities.Digital) != 0) {
			if (config.NumLogicAnalyserSources > 0) {
				yield return config.GetLogicAnalyserSourceIndex();
			}

			yield break;
		}

		foreach (int source in config.SourceChannels) {
			if (((capabilities & SourceCapabilities.SourceSupportsWindow) == 0 || config.SupportsWindowTrigger(source))
				&& ((capabilities & SourceCapabilities.PulseWidth) == 0 || config.HasPulseQualifier)
				&& ((capabilities & SourceCapabilities.Hysteresis) == 0 || config.GetHasConfigurableHysteresis(source))
				&& ((capabilities & SourceCapabilities.Runt) == 0 || config.SupportsRuntTrigger(source))) {
				yield return source;
			}
		}
	}

	/// <summary>
	/// A dropout is timed by the pulse qualifier, so its sources are the ones the qualifier watches.
	/// </summary>
	public static int[] GetDropoutSources(IDeviceModel model, DropoutTrigger.DropoutDirection direction) {
		return model.TriggerConfig.PulseSourceChannels;
	}

	/// <summary>
	/// The samples between the start of the collection and its first sample, the trigger delay.
	/// </summary>
	public static int GetTriggerSamples(IDeviceModel model, TimeInterval interval) {
		return (int)(model.TriggerConfig.CalculateAdjustedCollectionStartTime() / interval.TimeUnitsToMicroseconds());
	}
}
