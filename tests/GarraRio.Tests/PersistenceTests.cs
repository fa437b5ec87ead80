/*
 * Tests persistence rendering. Decay and Shaded expose the renderers' protected update calls and
 * read Data.Brightness at a column and at the row ToCell gives a voltage, so a test can draw flat
 * traces and read back their brightness. The first test builds a whole GraphView with a Series,
 * feeds it two captures through AxisDataRegistry and then checks both the brightness grid and the
 * drawn bitmap.
 */
using System;
using System.Drawing;
using Velbebex.Common.Dal;
using Velbebex.Common;
using Velbebex.GarraRio.Persistance;
using Xunit;

namespace GarraRio.Tests
{
	public class PersistenceTests
	{
		class Decay : DecayRenderer
		{
			public Decay(PersistanceConfig config) : base(config, null, null, null) { }

			public void Draw(float level, DateTime time)
			{
				// A flat 100-sample trace, so every column of the picture sees the same level.
				var trace = new float[100];
				for (int i = 0; i < trace.Length; i++)
					trace[i] = level;
				// Passes the time explicitly, so the decay test controls each trace's age.
				DoUpdate(new ChannelResult(new NonEquidistantArray(trace, EngineeringUnit.Volts), null, 0), time, 0);
			}

			/// <summary>
			/// ToCell maps a voltage to its row; column 10 is used throughout, though any column of
			/// a flat trace gives the same value.
			/// </summary>
			public byte At(int column, float level) => Data.Brightness[column, ToCell(level)];
		}

		class Shaded : ShadedLineRenderer
		{
			public Shaded(PersistanceConfig config) : base(config, null, null, null) { }

			public void Draw(float level)
			{
				var trace = new float[100];
				for (int i = 0; i < trace.Length; i++)
					trace[i] = level;
				Update(new ChannelResult(new NonEquidistantArray(trace, EngineeringUnit.Volts), null, 0), DateTime.Now);
			}

			public byte At(int column, float level) => Data.Brightness[column, ToCell(level)];
		}

		[Fact]
		public void PersistenceViewOverlaysSuccessiveCaptures()
		{
			var manager = new DeviceSelectionManager();
			manager.EnumerateDevices(DeviceSeries.None, null, new DeviceSeries[0], true);
			var models = new DeviceModelSelector(new CaptureWindow2(manager.SelectDevice(null, false, false, null).Open().CreateModel(false), Velbebex.GarraRio.Gui.CaptureWindowType.Persistence));
			var appearance = new AppearanceProxy(Velbebex.GarraRio.ViewType.PersistanceView, new GraphStyle("screen", new ColourConfig(), false, false, false), false);
			var graph = new GraphView(Graphics.FromImage(new Bitmap(400, 300)), null, appearance, models, null, new ViewBounds(new LinearAxisFactoriser(), 0, 1, 1, 0), new FixedDigitFormatter(), 100f, true, false);
			graph.Persistance = new PersistanceConfig((CaptureWindow2)null);
			var channel = new Channel2(new ChannelSource(0, 0, models.CurrentModel.a(), Color.Red), null, null, null, null);
			var series = new Series(models, channel, appearance);
			var registry = graph.CreateSeriesPainter(null);
			registry.AxisData.Add(series.Id(), series);
			graph.SetGraphSize(new Size(400, 300));
			graph.ResizeGraph();
			// Two captures at +0.5 and −0.5 of the series range, which land in different rows.
			foreach (float level in new[] { 0.5f, -0.5f })
			{
				var volts = new float[1000];
				for (int i = 0; i < volts.Length; i++)
					volts[i] = level * series.Range();
				AxisDataRegistry.AddChannelResult(registry, new AcquisitionResult(new ChannelResult(new NonEquidistantArray(volts, EngineeringUnit.Volts), new IndexRange(0, 999), 0), null), channel);
			}
			// 256 rows over the full scale: ±0.5 in rows 64 and 192
			var picture = ((BaseRenderer)series.RenderState()).Data.Brightness;
			// Column 10 must be lit in both rows, so the second capture overlays the first rather
			// than replacing it.
			Assert.True(picture[10, 64] > 0 && picture[10, 192] > 0);
			registry.UpdateGraph();
			graph.GetDrawingFactory().a(new PlotControl { Size = new Size(400, 300) });
			var drawn = graph.GetDrawingFactory().d();
			int lit = 0;
			// Counts pixels whose blue component is under 100; more than 100 such pixels means the
			// traces reached the drawn picture.
			for (int x = 0; x < 400; x++) for (int y = 0; y < 300; y++) if (drawn.GetPixel(x, y).B < 100) lit++;
			Assert.True(lit > 100, "lit pixels: " + lit);
		}

		[Fact]
		public void ConstantDensityCountsAFlatTraceInItsOwnRow()
		{
			// the default DigitalColor preset: Frequency mode, lines of constant density
			var renderer = new Shaded(new PersistanceConfig((CaptureWindow2)null));
			renderer.Draw(0.5f);
			renderer.Draw(0.5f);
			// The row holding 0.5 V reaches full brightness 255 after the two draws, while the
			// neighbouring 0.4 V row stays 0.
			Assert.Equal(255, renderer.At(10, 0.5f));
			Assert.Equal(0, renderer.At(10, 0.4f));
		}

		[Fact]
		public void PersistenceDecayFadesOlderTracesAsConfigured()
		{
			var config = new PersistanceConfig((CaptureWindow2)null);
			// Analog intensity with a 1000 ms life per trace.
			config.SetPersistancePreset(PersistancePreset.AnalogIntensity);
			config.DecayTicks = 1000;
			var renderer = new Decay(config);
			var start = new DateTime(2024, 1, 1);
			renderer.Draw(0.5f, start);
			renderer.Draw(-0.5f, start.AddMilliseconds(500));
			// Saturation 50: brightness falls linearly with the life left, 500 of 1000 ms
			Assert.Equal(255, renderer.At(10, -0.5f));
			// The 0.5 V trace is 500 ms old, half its life left: 255 × 500/1000 = 127.5, stored as
			// 127.
			Assert.Equal(127, renderer.At(10, 0.5f));
			renderer.Draw(-0.5f, start.AddMilliseconds(1500));
			// At 1500 ms the first trace has outlived its 1000 ms, so its row falls to 0.
			Assert.Equal(0, renderer.At(10, 0.5f));


			// Infinite hold: nothing fades
			config.SetDataHold(DataHold.Infinite);
			renderer.Draw(0.5f, start.AddMilliseconds(5000));
			renderer.Draw(-0.5f, start.AddMilliseconds(9000));
			// With infinite hold the 0.5 V row stays at 255 even 4000 ms after it was drawn.
			Assert.Equal(255, renderer.At(10, 0.5f));
		}
	}
}
