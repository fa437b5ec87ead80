using System;
using System.Threading;
using Velbebex.Common;
using Velbebex.GarraRio.ProcessingBlocks.Measurements;
using Xunit;

namespace GarraRio.Tests
{
	public class SpectrumTests
	{
		class Capture : ICaptureData
		{
			public short[][] SingleValues { get; set; }
			public int NumChannels => SingleValues.Length;
			public bool ChannelHasData(int channel) => SingleValues[channel] != null;
			public ValueRange<uint> Indexes => null;
			public uint DownSampleRatio => 1;
			public ChannelMask OverVoltage => null;
			public ChannelTime[] ChannelTimes => null;
			public uint MaxNumSamples => 0;
			public short[][][] PairedValues => null;
			public DateTime CaptureTime => DateTime.Now;
			public int NumLogicPorts => 0;
		}

		static short[] Sine(int count, double cyclesPerSample, double amplitude)
		{
			var samples = new short[count];
			for (int i = 0; i < count; i++)
				samples[i] = (short)Math.Round(amplitude * Math.Sin(2 * Math.PI * cyclesPerSample * i));
			return samples;
		}

		[Fact]
		public void AnalyzerFindsSinePeakAtItsFrequency()
		{
			// 1024 samples at twice the 500 kHz band: 512 bins of 976.5625 Hz; the sine sits in bin 100
			var settings = new SpectrumSettings();
			Assert.Equal(500000f, settings.GetMaxFrequency());
			var results = new PeakResults(2, settings);
			var analyzer = new FftAnalyzer(new Capture { SingleValues = new[] { Sine(1024, 100 / 1024.0, 10000), null } }, results);
			var done = new ManualResetEventSlim();
			analyzer.Completed += done.Set;
			analyzer.Start();
			Assert.True(done.Wait(5000));

			Assert.True(results.GetIsReady());
			var peak = Assert.Single(results.GetChannelPeaks(0));
			Assert.Equal(100 * 976.5625f, peak.Frequency);
			// half the amplitude times the Hamming window's mean, 0.54
			Assert.InRange(peak.RelativeMagnitude, 2650, 2750);
			Assert.Empty(results.GetChannelPeaks(1));
		}

		[Fact]
		public void TotalPowerOfTheDemosSineIsItsPowerUnderEachWindow()
		{
			// The demo's B, a 1 V-peak sine: 0.5 V², though the window spreads it over 2 bins (Blackman-Harris) or 1.5 (Hann)
			foreach (var window in new[] { FastFourierTransform.FFTWindow.BlackmanHarris, FastFourierTransform.FFTWindow.Hann })
			{
				var settings = new SpectrumSettings();
				settings.SetWindowType(window);
				GraphView graph = ViewportTests.DemoSpectrumView(settings, out Channel2 channel, out CaptureSignature capture);
				CaptureWindow2 demo = ViewportTests.DemoWindow();
				var store = new MeasurementStore(demo, 20);
				var manager = new MeasurementManager(new MarkerGroup(graph), null, store, new HistogramCollection(100, store), new DeviceModelSelector(demo), null, null, false);
				manager.CreateAndAdd(channel, new TotalPowerMeasurement(), MeasurementScope.WholeTrace, null, false);
				manager.ProcessCapture(capture);
				Assert.InRange(double.Parse(manager.GetMeasurements()[0].Result.Split(' ')[0]), 0.49, 0.51);
			}
		}
	}
}
