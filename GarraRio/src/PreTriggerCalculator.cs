internal partial class PreTriggerCalculator : DeviceComponent {
	private static IIndexBuffer<float> timeBounds;

	private IConfigurationSource timebaseSource;

	private ISampleSettings sampleSource;

	private float triggerTime;

	private bool isAttached;

	private void UpdatePreTrigger() {
		float collectionTime = this.deviceModel.SamplingConfig.CalculateCollectionTime().GetValueOrDefault() * 1e6f;
		float totalTime = this.TimebaseTotalTime;
		// Scales the timebase total by the trigger time's share of the collection time, which was
		// multiplied by 1e6 above. Example: triggerTime 250, collectionTime 1000 and totalTime 100
		// give a position of 25.
		float position = totalTime * (this.triggerTime / collectionTime);
		int samples = TriggerController.GetTriggerSamples(this.deviceModel, this.deviceModel.SamplingConfig.CurrentSamplingInterval) + ((this.sampleSource != null) ? this.sampleSource.ExtraSamples : 0);
		int halfSamples = samples / 2;
		// Half the trigger samples, rounded down by integer division, as a percentage of the
		// sample count. Example: 11 samples of 1000 give 5, then 0.5, so PreTrigger becomes 25.5.
		float offset = 100f * ((float)halfSamples / (float)this.deviceModel.SamplingConfig.CurrentNumSamples);
		this.deviceModel.TriggerConfig.PreTrigger = position + offset;
	}

	public bool IsAttached {
		get {
			return this.isAttached;
		}
	}

	public void Recalculate() {
		this.deviceModel.SuspendNotify();
		// The pre-trigger counts the delay's samples at the interval now in force.
		this.WriteTriggerDelay();
		this.UpdatePreTrigger();
		// This self-assignment reruns the setter so the delay is derived again; the pulse bounds
		// below are reapplied the same way.
		this.TimeDelay = this.TimeDelay;
		if (this.deviceModel.TriggerConfig.HasPulseQualifier) {
			this.SetLowerTime(this.GetLowerTime());
			this.SetUpperTime(this.GetUpperTime());
		}

		this.deviceModel.ResumeNotify();
	}

	public void SetAcquisitionSource(ISampleSettings source) {
		this.timebaseSource = source;
		this.sampleSource = source;
	}
}
