using System;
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
	}
}
