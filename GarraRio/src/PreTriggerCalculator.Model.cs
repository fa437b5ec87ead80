using System;
using Velbebex.Common.Dal;

internal partial class PreTriggerCalculator {
	private readonly IDeviceModel deviceModel;

	private float timeDelay;

	private float lowerTime;

	private float upperTime;

	private bool hasTriggerTime;

	public PreTriggerCalculator(IDeviceModel deviceModel, IConfigurationSource timebaseSource, ISampleSettings sampleSource) {
		this.deviceModel = deviceModel;
		this.timebaseSource = timebaseSource;
		this.sampleSource = sampleSource;
	}

	/// <summary>
	/// The span the timebase source asks for, in µs: its sample count at the device's interval.
	/// </summary>
	private float TimebaseTotalTime {
		get {
			ISampleSettings settings = this.timebaseSource as ISampleSettings;
			int samples = settings != null ? settings.CurrentNumSamples : this.deviceModel.SamplingConfig.CurrentNumSamples;
			return samples * this.deviceModel.SamplingConfig.CurrentSamplingInterval.TimeUnitsToMicroseconds();
		}
	}

	private float CollectionTimeUs {
		get {
			return this.deviceModel.SamplingConfig.CalculateCollectionTime().GetValueOrDefault() * 1e6f;
		}
	}

	/// <summary>
	/// Trigger delay in µs. It may be negative, but no further back than the pre-trigger part of
	/// the collection.
	/// </summary>
	public float TimeDelay {
		get {
			return this.timeDelay;
		}
		set {
			float earliest = -this.deviceModel.TriggerConfig.CurrentPreTrigger / 100f * this.CollectionTimeUs;
			this.timeDelay = Math.Max(value, earliest);
			this.WriteTriggerDelay();
		}
	}

	/// <summary>
	/// The device takes the delay in samples.
	/// </summary>
	private void WriteTriggerDelay() {
		((TriggerConfiguration)this.deviceModel.TriggerConfig).TriggerDelay = this.timeDelay / this.IntervalUs;
	}

	/// <summary>
	/// Pulse widths in µs lie within the collection, the upper no less than the lower.
	/// </summary>
	public float GetLowerTime() {
		return this.lowerTime;
	}

	public void SetLowerTime(float value) {
		this.lowerTime = Math.Min(Math.Max(value, 0f), this.CollectionTimeUs);
		this.upperTime = Math.Max(this.upperTime, this.lowerTime);
		this.WritePulseWidths();
	}

	public float GetUpperTime() {
		return this.upperTime;
	}

	public void SetUpperTime(float value) {
		this.upperTime = Math.Min(Math.Max(value, this.lowerTime), this.CollectionTimeUs);
		this.WritePulseWidths();
	}

	private float IntervalUs {
		get {
			return this.deviceModel.SamplingConfig.CurrentSamplingInterval.TimeUnitsToMicroseconds();
		}
	}

	/// <summary>
	/// The device takes the widths in samples.
	/// </summary>
	private void WritePulseWidths() {
		TriggerConfiguration config = (TriggerConfiguration)this.deviceModel.TriggerConfig;
		config.LowerPulseWidth = this.lowerTime / this.IntervalUs;
		config.UpperPulseWidth = this.upperTime / this.IntervalUs;
	}

	/// <summary>
	/// The pre-trigger asked for, a percentage of the timebase span, which sample and timebase
	/// changes keep.
	/// </summary>
	public void SetPreTrigger(float value) {
		this.triggerTime = value;
		this.Recalculate();
	}

	/// <summary>
	/// The pre-trigger asked for is the device's when first attaching (a re-attach keeps it: the
	/// device's then holds the delay's offset); it is then kept in step with the timebase source.
	/// </summary>
	public void AttachToDeviceModel() {
		if (!this.hasTriggerTime) {
			this.triggerTime = this.deviceModel.TriggerConfig.CurrentPreTrigger;
			this.hasTriggerTime = true;
		}

		if (this.timebaseSource != null) {
			this.timebaseSource.SettingsChanged += this.Recalculate;
		}

		this.isAttached = true;
		this.Recalculate();
	}

	public void DetachFromDeviceModel() {
		if (this.timebaseSource != null) {
			this.timebaseSource.SettingsChanged -= this.Recalculate;
		}

		this.isAttached = false;
	}
}
