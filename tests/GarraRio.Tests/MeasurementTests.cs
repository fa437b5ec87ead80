/*
 * Checks measurement kinds through MeasurementCalculator.GetSpan and Calculate on synthetic waves
 * sampled every 1 µs, so each expected value can be worked out by hand. Spectrum kinds are fed
 * spectra that the program's FastFourierTransform computes from sums of sines over 4096 samples. A
 * tone of k cycles in the record therefore falls on bin k, and bins are 1/(4096 µs) ≈ 244.14 Hz
 * apart. One test reads real captures from a device with its signal generator on. The last test
 * checks that ValueSeries keeps only its latest entries.
 */
using System;
using System.Drawing;
using System.Threading;
using Velbebex.Common;
using Velbebex.Common.Dal;
using Velbebex.Common.DalDefinitions;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;
using Xunit;

namespace GarraRio.Tests
{
	public class MeasurementTests
	{
		/// <summary>
		/// 1 µs per sample; the spectrum tests pass 1/(4096 · Interval) = 244.140625 Hz as the bin
		/// spacing.
		/// </summary>
		const double Interval = 1e-6;

		/// <summary>
		/// Marker indices default to -1 for unset; GetSpan turns scope and markers into a first and
		/// last sample, and Calculate measures only that span.
		/// </summary>
		static double Measure(MeasurementBase measurement, MeasurementScope scope, float[] samples, int marker1 = -1, int marker2 = -1)
		{
			MeasurementCalculator.GetSpan(scope, samples.Length, marker1, marker2, -1, out int first, out int last);
			return MeasurementCalculator.Calculate(measurement, samples, first, last, Interval, 20);
		}

		/// <summary>
		/// Evaluates value(i) for i from 0 to count − 1 and narrows each result to float.
		/// </summary>
		static float[] Wave(int count, Func<int, double> value)
		{
			var samples = new float[count];
			for (int i = 0; i < count; i++)
				samples[i] = (float)value(i);
			return samples;
		}

		/// <summary>The spectrum of a sum of sines (bin, peak amplitude) over 4096 samples, by the program's FFT.</summary>
		static float[] Spectrum(params double[] tones)
		{
			// Tones come in pairs of bin and peak amplitude; each sine runs a whole number of
			// cycles over 4096 samples, so with the rectangle window each one lands on a single
			// bin.
			float[] samples = Wave(4096, i =>
			{
				double sum = 0;
				for (int t = 0; t < tones.Length; t += 2)
					sum += tones[t + 1] * Math.Sin(2 * Math.PI * tones[t] * i / 4096);
				return sum;
			});
			var range = new Range<UnitValue>(new UnitValue(-10, EngineeringUnit.Volts), new UnitValue(10, EngineeringUnit.Volts));
			var mag = new NonEquidistantArray(samples, EngineeringUnit.Volts);
			// The using block disposes the transform only after the spectrum's values have been
			// copied out for return.
			using (var fft = new FastFourierTransform(FastFourierTransform.FFTWindow.Rectangle, samples.Length))
			{
				fft.ComputeSpectrum(mag, mag, new Range<int>(0, samples.Length - 1), samples.Length, out NumberArray _, out NumberArray spectrum, false, new UnitValue(Interval, EngineeringUnit.Seconds), range);
				return spectrum.GetValues;
			}
		}

		[Fact]
		public void TrueAcVoltageIsTakenOverCompleteCycles()
		{
			// 2 V peak on 1 V DC, 3.5 cycles of 100 samples
			float[] samples = Wave(350, i => 1 + 2 * Math.Sin(2 * Math.PI * i / 100));
			// The AC RMS of a 2 V-peak sine is 2/√2 = √2 once the 1 V DC is removed; 350 samples
			// hold 3.5 cycles, and a partial half cycle would move the value off √2.
			Assert.Equal(Math.Sqrt(2), Measure(new TrueAcVoltageMeasurement(), MeasurementScope.WholeTrace, samples), 4);
			// The Marker1 scope with marker 1 at sample 150 must give the same √2.
			Assert.Equal(Math.Sqrt(2), Measure(new TrueAcVoltageMeasurement(), MeasurementScope.Marker1, samples, 150), 4);
		}

		[Fact]
		public void BurnMeasurementsReadTheSparkLine()
		{
			// rest, 10 kV firing spike, 200 samples of 1.5 kV spark line, then the coil ringing below zero
			float[] samples = Wave(401, i => i < 100 ? 0 : i == 100 ? 10000 : i <= 300 ? 1500 : -500);
			// Burn time runs from the spike at sample 100 to the first ringing sample at 301: 201
			// samples × 1 µs.
			Assert.Equal(201 * Interval, Measure(new BurnTimeMeasurement(), MeasurementScope.WholeTrace, samples), 9);
			// Burn voltage is the spark line's level, not the spike or the ringing.
			Assert.Equal(1500, Measure(new BurnVoltageMeasurement(), MeasurementScope.WholeTrace, samples));
			Assert.Equal(10000, Measure(new BurnVoltagePeakMeasurement(), MeasurementScope.WholeTrace, samples));
		}

		[Fact]
		public void AreaMinMaxAndOvershootOfAPulseTrain()
		{
			// 100-sample cycles: 50 samples at 1 V opening on a 1.2 V overshoot, then 50 at 0 V
			float[] samples = Wave(450, i => i % 100 == 0 ? 1.2 : i % 100 < 50 ? 1 : 0);
			// Each counted cycle holds 1.2 + 49 × 1 = 50.2 V·samples above 0 V; three such cycles
			// times 1 µs is the expected area.
			Assert.Equal(3 * 50.2 * Interval, Measure(new AreaUnderWaveformMeasurement(), MeasurementScope.WholeTrace, samples), 9);
			Assert.Equal(1.2, Measure(new MinMaxVoltageMeasurement(), MeasurementScope.WholeTrace, samples), 5);
			// Overshoot is (1.2 − 1) / 1 × 100 = 20 % above the 1 V top level.
			Assert.Equal(20, Measure(new OvershootMeasurement(), MeasurementScope.WholeTrace, samples), 4);
		}

		// 1 V fundamental at bin 64, harmonics 0.1 V and 0.05 V, a 0.01 V non-harmonic tone as noise
		[Theory]
		[InlineData(typeof(ThdMeasurement), -19.0309)]
		[InlineData(typeof(ThdPercentMeasurement), 11.1803)]
		[InlineData(typeof(ThdnMeasurement), -18.9963)]
		[InlineData(typeof(SinadMeasurement), 18.9963)]
		[InlineData(typeof(SnrMeasurement), 40.0)]
		[InlineData(typeof(SfdrMeasurement), 20.0)]
		[InlineData(typeof(SpectrumFrequencyMeasurement), 15625.0)]
		[InlineData(typeof(SpectrumAmplitudeMeasurement), 0.7071)]
		public void SpectrumMeasurementsOfAHarmonicMix(Type type, double expected)
		{
			// Worked values: THD = √(0.1² + 0.05²) = 0.1118, that is 11.1803 % or 20·log10 =
			// −19.0309 dB. Adding the 0.01 tone gives √0.0126 = 0.11225, −18.9963 dB for THD+N and
			// the same magnitude positive for SINAD. SNR is 1/0.01 = 40 dB and SFDR is 1/0.1 = 20
			// dB. The frequency is bin 64 × 244.140625 = 15625 Hz, and the amplitude is the RMS
			// 1/√2 = 0.7071.
			float[] spectrum = Spectrum(64, 1.0, 128, 0.1, 192, 0.05, 500, 0.01);
			var measurement = (SpectrumMeasurementCommon)Activator.CreateInstance(type);
			double value = measurement.Calculate(MeasurementScope.WholeTrace, spectrum, 1 / (4096 * Interval), 8, 5, -1, -1);
			Assert.Equal(expected, value, 3);
		}

		[Fact]
		public void ImdOfTwoTonesCountsTheirProducts()
		{
			// tones at bins 200 and 240; third-order products at 160 and 280
			float[] spectrum = Spectrum(200, 1.0, 240, 0.9, 160, 0.01, 280, 0.01);
			// Each product has amplitude 0.01, so the IMD is 10·log10 of the two products' power 2
			// · 0.01² over the tones' 1² + 0.9² = 1.81.
			double imd = new ImdMeasurement().Calculate(MeasurementScope.WholeTrace, spectrum, 1 / (4096 * Interval), 8, 5, -1, -1);
			Assert.Equal(10 * Math.Log10(2 * 0.01 * 0.01 / (1 + 0.81)), imd, 3);
		}

		[Fact]
		public void SpectrumAmplitudeAtTheRulerReadsThePeakNearestIt()
		{
			float[] spectrum = Spectrum(64, 1.0, 300, 0.5);
			// With a bin spacing of 1, bins equal frequencies; marker 2 at 297 picks the nearest
			// peak at bin 300, whose RMS is 0.5/√2.
			double amplitude = new SpectrumAmplitudeMeasurement().Calculate(MeasurementScope.PeakNearestMarker2, spectrum, 1, 8, 5, -1, 297);
			Assert.Equal(0.5 / Math.Sqrt(2), amplitude, 4);
		}

		[Fact]
		public void TheRegistrysKindsMeasureTheDemoSineAndTheGeneratorsSquare()
		{
			DeviceSelectionManager devices = new DeviceSelectionManager();
			devices.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
			IDevice device = devices.SelectDevice(null, false, false, null).Open();
			IDeviceModel model = device.CreateModel(false);
			SignalGenerator generator = (SignalGenerator)device.SiggenController(0);
			generator.Enabled = true;
			// The generator is set to a 1 kHz square of 1 V; the assertions read this square on
			// channel A and a 1 kHz, 1 V sine on channel B.
			generator.WaveType = WaveType.Square;
			generator.Frequency = 1000f;
			generator.AmplitudeVolts = 1f;
			model.ChannelConfig(0).Enabled = model.ChannelConfig(1).Enabled = true;
			// Four whole cycles of 1 kHz at the unit's interval
			double unitInterval = model.SamplingConfig.CurrentSamplingInterval.TimeUnitsToMicroseconds() * 1e-6;
			// For example, a 1 µs interval gives round(4000) + 1 = 4001 samples, so the first and
			// last samples are exactly four periods apart.
			model.SamplingConfig.ConfigureNumSamples((int)Math.Round(4e-3 / unitInterval) + 1);
			// Waits up to 5 s for the capture, then requests every sample as one block; the
			// callback stores the buffer and releases the wait.
			model.BeginCapture(null).AsyncWaitHandle.WaitOne(5000);
			DataBuffer data = null;
			ManualResetEvent done = new ManualResetEvent(false);
			DataRequest request = new DataRequest(0, (uint)model.SamplingConfig.CurrentNumSamples, 1, DataRequestType.Block);
			model.Device.RequestData(new ObservableFlag(), model, delegate(DataBuffer d) { data = d; done.Set(); }, request, 0);
			Assert.True(done.WaitOne(5000));
			CaptureData captured = CaptureData.FromBuffer(data, request);
			CaptureSignature capture = new CaptureSignature(captured, null, null, null, captured.CaptureTime);
			ChannelRepository channels = new ChannelRepository(model, new[] { Color.Blue, Color.Red });
			// Channel index 0 yields the square and index 1 the sine.
			float[] square = ((ChannelResult)channels.a(0).a(capture)).GetValues();
			float[] sine = ((ChannelResult)channels.a(1).a(capture)).GetValues();
			// Looks up each kind by its registry name and measures the whole buffer at the
			// capture's own sample interval.
			Func<string, float[], double> measure = (name, samples) =>
				MeasurementCalculator.Calculate(MeasurementRegistry.FindByMeasurementName(name), samples, 0, samples.Length - 1, captured.SampleSeconds, 20);

			// channel B: the 1 kHz sine of 1 V
			Assert.InRange(measure("MeasurementFrequency", sine), 999, 1001);
			Assert.InRange(measure("MeasurementCycleTime", sine), 0.999e-3, 1.001e-3);
			Assert.InRange(measure("MeasurementPeakToPeak", sine), 1.995, 2.005);
			Assert.InRange(measure("MeasurementMinimum", sine), -1.0025, -0.9975);
			Assert.InRange(measure("MeasurementDCAverage", sine), -0.002, 0.002);
			Assert.InRange(measure("MeasurementACRMS", sine), 0.705, 0.709);
			// channel A: the generator's square of 1 kHz, its edges within a sample
			Assert.InRange(measure("MeasurementDutyCycle", square), 49.8, 50.2);
			Assert.InRange(measure("MeasurementRiseTime", square), 0, captured.SampleSeconds);
			// Four cycles have four rising and four falling edges, 8 in all.
			Assert.Equal(8, measure("MeasurementEdgeCount", square));
		}

		[Fact]
		public void PulseKindsTimeTheEdgesBetweenThresholdsAndTheLevelsMidpoint()
		{
			// 100-sample cycles: a 10-sample rise from 0 V to 1 V, 20 samples high, a 10-sample fall, 60 low
			float[] samples = Wave(400, i =>
			{
				int t = i % 100;
				// The rise samples (t + 0.5)/10 run 0.05 to 0.95, and the fall mirrors them, so
				// the 0.5 V crossings fall at t = 4.5 and t = 34.5, 30 samples apart.
				return t < 10 ? (t + 0.5) / 10 : t < 30 ? 1 : t < 40 ? (39.5 - t) / 10 : 0;
			});
			Func<string, double> measure = name => Measure(MeasurementRegistry.FindByMeasurementName(name), MeasurementScope.WholeTrace, samples);
			// Mid level to mid level: 30 samples high in each 100
			Assert.Equal(30 * Interval, measure("MeasurementHighPulseWidth"), 9);
			Assert.Equal(70 * Interval, measure("MeasurementLowPulseWidth"), 9);
			Assert.Equal(30, measure("MeasurementDutyCycle"), 6);
			// One cycle every 100 µs is 10 kHz.
			Assert.Equal(1 / (100 * Interval), measure("MeasurementFrequency"), 3);
			// 20 % to 80 % of the pulse's height: 6 samples each way
			Assert.Equal(6 * Interval, measure("MeasurementRiseTime"), 9);
			Assert.Equal(6 * Interval, measure("MeasurementFallTime"), 9);
			// The rate is the 0.6 V between 20 % and 80 % over 6 µs, that is 100 000 V/s, negative
			// on the fall.
			Assert.Equal(0.6 / (6 * Interval), measure("MeasurementRisingRate"), 0);
			Assert.Equal(-0.6 / (6 * Interval), measure("MeasurementFallingRate"), 0);
			// Four cycles, each with one rise and one fall.
			Assert.Equal(8, measure("MeasurementEdgeCount"));
		}

		[Fact]
		public void AverageAmplitudeAndTotalPowerSumTheSpectrumsBins()
		{
			float[] spectrum = Spectrum(64, 1.0, 128, 0.1, 192, 0.05, 500, 0.01);
			double power = new TotalPowerMeasurement().Calculate(MeasurementScope.WholeTrace, spectrum, 1, 8, 5, -1, -1);
			// Each sine's power is its amplitude squared over 2: (1 + 0.01 + 0.0025 + 0.0001) / 2
			// = 0.50630.
			Assert.Equal((1 + 0.01 + 0.0025 + 0.0001) / 2, power, 4);
			// bins 60 to 70 hold the fundamental alone
			double average = new AverageAmplitudeMeasurement().Calculate(MeasurementScope.BetweenMarkers, spectrum, 1, 8, 5, 70, 60);
			// Only the fundamental's RMS √0.5 falls in bins 60 to 70, averaged over their 11 bins;
			// the markers are given high first and still span the same bins.
			Assert.Equal(Math.Sqrt(0.5) / 11, average, 5);
		}

		[Fact]
		public void StatisticsCoverTheLatestCaptures()
		{
			// Keeps at most 3 values: of the maxima 1, 3, 2, 5 the first drops out, leaving min 2,
			// max 5 and average 10/3.
			var series = new ValueSeries<double>(3);
			foreach (var capture in new[] { new float[] { 0, 1 }, new float[] { 3, 1 }, new float[] { 2, 0 }, new float[] { 1, 5 } })
				series.Add(Measure(new MaximumMeasurement(), MeasurementScope.WholeTrace, capture));
			Assert.Equal(3, series.Count);
			Assert.Equal(2, series.Min);
			Assert.Equal(5, series.Max);
			Assert.Equal(10 / 3.0, series.Average, 6);
		}
	}
}
