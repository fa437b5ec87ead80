using System;
using Velbebex.Common;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;
using Xunit;

namespace GarraRio.Tests
{
	public class MeasurementTests
	{
		const double Interval = 1e-6;

		static double Measure(MeasurementBase measurement, MeasurementScope scope, float[] samples, int marker1 = -1, int marker2 = -1)
		{
			MeasurementCalculator.GetSpan(scope, samples.Length, marker1, marker2, -1, out int first, out int last);
			return MeasurementCalculator.Calculate(measurement, samples, first, last, Interval);
		}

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
			float[] samples = Wave(4096, i =>
			{
				double sum = 0;
				for (int t = 0; t < tones.Length; t += 2)
					sum += tones[t + 1] * Math.Sin(2 * Math.PI * tones[t] * i / 4096);
				return sum;
			});
			var range = new Range<UnitValue>(new UnitValue(-10, EngineeringUnit.Volts), new UnitValue(10, EngineeringUnit.Volts));
			var mag = new NonEquidistantArray(samples, EngineeringUnit.Volts);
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
			Assert.Equal(Math.Sqrt(2), Measure(new TrueAcVoltageMeasurement(), MeasurementScope.WholeTrace, samples), 4);
			Assert.Equal(Math.Sqrt(2), Measure(new TrueAcVoltageMeasurement(), MeasurementScope.Marker1, samples, 150), 4);
		}

		[Fact]
		public void BurnMeasurementsReadTheSparkLine()
		{
			// rest, 10 kV firing spike, 200 samples of 1.5 kV spark line, then the coil ringing below zero
			float[] samples = Wave(401, i => i < 100 ? 0 : i == 100 ? 10000 : i <= 300 ? 1500 : -500);
			Assert.Equal(201 * Interval, Measure(new BurnTimeMeasurement(), MeasurementScope.WholeTrace, samples), 9);
			Assert.Equal(1500, Measure(new BurnVoltageMeasurement(), MeasurementScope.WholeTrace, samples));
			Assert.Equal(10000, Measure(new BurnVoltagePeakMeasurement(), MeasurementScope.WholeTrace, samples));
		}

		[Fact]
		public void AreaMinMaxAndOvershootOfAPulseTrain()
		{
			// 100-sample cycles: 50 samples at 1 V opening on a 1.2 V overshoot, then 50 at 0 V
			float[] samples = Wave(450, i => i % 100 == 0 ? 1.2 : i % 100 < 50 ? 1 : 0);
			Assert.Equal(3 * 50.2 * Interval, Measure(new AreaUnderWaveformMeasurement(), MeasurementScope.WholeTrace, samples), 9);
			Assert.Equal(1.2, Measure(new MinMaxVoltageMeasurement(), MeasurementScope.WholeTrace, samples), 5);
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
			double imd = new ImdMeasurement().Calculate(MeasurementScope.WholeTrace, spectrum, 1 / (4096 * Interval), 8, 5, -1, -1);
			Assert.Equal(10 * Math.Log10(2 * 0.01 * 0.01 / (1 + 0.81)), imd, 3);
		}

		[Fact]
		public void SpectrumAmplitudeAtTheRulerReadsThePeakNearestIt()
		{
			float[] spectrum = Spectrum(64, 1.0, 300, 0.5);
			double amplitude = new SpectrumAmplitudeMeasurement().Calculate(MeasurementScope.PeakNearestMarker2, spectrum, 1, 8, 5, -1, 297);
			Assert.Equal(0.5 / Math.Sqrt(2), amplitude, 4);
		}

		[Fact]
		public void StatisticsCoverTheLatestCaptures()
		{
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
