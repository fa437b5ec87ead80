/*
 * Contract for managing a view's measurements: adding, editing and removing them, singly or by
 * channel, membership tests, and access to the store, histograms and a bindable list. Measurement
 * passes are started by queueing, by the new-data handler or by processing a capture directly,
 * while marker updates and statistics resets are separate calls.
 */
using System.ComponentModel;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;

internal interface IMeasurementManager
{
	void QueueMeasurements();

	void UpdateMarkers();

	MeasurementStore MeasurementStore { get; }

	HistogramCollection MeasurementHistograms { get; }

	void CreateAndAdd(Channel2 channel, MeasurementBase measurement, MeasurementScope scope, HarmonicSettings settings, bool histogramActive);

	void Edit(Measurement process, Channel2 channel, MeasurementBase measurement, MeasurementScope scope, HarmonicSettings @set, bool lowpass);

	void Remove(Measurement settings);

	bool Contains(Measurement settings);

	BindingList<Measurement> GetMeasurements();

	Measurement[] GetMeasurementsForChannel(Channel2 channelReference);

	void RemoveForChannel(Channel2 channelReference);

	void NewDataProcessedEventHandler();

	/// <summary>
	/// Measures a new capture with every measurement.
	/// </summary>
	void ProcessCapture(CaptureSignature capture);

	void ResetStats();
}
