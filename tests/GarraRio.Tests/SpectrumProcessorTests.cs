using System;
using System.Linq;
using Velbebex.Common;
using Xunit;

namespace GarraRio.Tests
{
	public class SpectrumProcessorTests
	{
		[Fact]
		public void AverageAndPeakHoldCombineSuccessiveSpectra()
		{
			// 1024 bins: 2048 samples; the sine sits in bin 100; magnitudes are RMS
			var settings = new SpectrumSettings();
			settings.SetWindowType(FastFourierTransform.FFTWindow.Rectangle);
			settings.SetScaleType(1);
			var processor = new FftProcessor(settings, null, null, false);
			Func<double, float> bin = amplitude =>
			{
				var samples = new float[2048];
				for (int i = 0; i < samples.Length; i++)
					samples[i] = (float)(amplitude * Math.Sin(2 * Math.PI * 100 * i / 2048));
				return processor.ProcessSpectrum(new ChannelResult(new NonEquidistantArray(samples, EngineeringUnit.Volts), null, 0)).GetValues()[100];
			};
			double rms = Math.Sqrt(0.5);

			Assert.Equal(2 * rms, bin(2), 3);
			settings.SetDisplayMode(FftProcessor.FFTMode.Average);
			bin(2);
			Assert.Equal(3 * rms, bin(4), 3);
			settings.SetDisplayMode(FftProcessor.FFTMode.PeakHold);
			bin(4);
			Assert.Equal(4 * rms, bin(1), 3);
			settings.SetDisplayMode(FftProcessor.FFTMode.Magnitude);
			Assert.Equal(1 * rms, bin(1), 3);
		}

		static ChannelResult Spectrum(SpectrumSettings settings, double sampleSeconds)
		{
			settings.SetWindowType(FastFourierTransform.FFTWindow.Rectangle);
			var samples = new float[2048];
			for (int i = 0; i < samples.Length; i++)
				samples[i] = (float)(2 * Math.Sin(2 * Math.PI * 100 * i / 2048));
			return new FftProcessor(settings, null, null, false).ProcessSpectrum(new ChannelResult(new NonEquidistantArray(samples, EngineeringUnit.Volts), null, 0), sampleSeconds);
		}

		[Fact]
		public void LogScaleGivesDecibelsOfTheLogUnitsReference()
		{
			// the default scale is logarithmic (0), in dBV: 2 V peak is √2 V RMS, +3.01 dBV
			var settings = new SpectrumSettings();
			Assert.Equal(3.01, Spectrum(settings, 0).GetValues()[100], 2);
			settings.SetLogUnit(3);
			settings.SetReferenceVoltage("2");
			Assert.Equal(-3.01, Spectrum(settings, 0).GetValues()[100], 2);
		}

		[Fact]
		public void ASlowerCaptureFillsOnlyItsPartOfTheBand()
		{
			// 2 µs samples against the 500 kHz band's 1 µs: 1024 bins reach 250 kHz, half the band
			var result = Spectrum(new SpectrumSettings(), 2e-6);
			Assert.Equal(1024, result.GetValues().Length);
			Assert.Equal(2047, result.Indices.Maximum);
			Assert.Equal(100, Array.IndexOf(result.GetValues(), result.GetValues().Max()));
		}
	}
}
