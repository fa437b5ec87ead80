using System;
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
				var trace = new float[100];
				for (int i = 0; i < trace.Length; i++)
					trace[i] = level;
				DoUpdate(new ChannelResult(new NonEquidistantArray(trace, EngineeringUnit.Volts), null, 0), time, 0);
			}

			public byte At(int column, float level) => Data.Brightness[column, ToCell(level)];
		}

		[Fact]
		public void PersistenceDecayFadesOlderTracesAsConfigured()
		{
			var config = new PersistanceConfig((CaptureWindow2)null);
			config.SetPersistancePreset(PersistancePreset.AnalogIntensity);
			config.DecayTicks = 1000;
			var renderer = new Decay(config);
			var start = new DateTime(2024, 1, 1);
			renderer.Draw(0.5f, start);
			renderer.Draw(-0.5f, start.AddMilliseconds(500));
			// Saturation 50: brightness falls linearly with the life left, 500 of 1000 ms
			Assert.Equal(255, renderer.At(10, -0.5f));
			Assert.Equal(127, renderer.At(10, 0.5f));
			renderer.Draw(-0.5f, start.AddMilliseconds(1500));
			Assert.Equal(0, renderer.At(10, 0.5f));


			// Infinite hold: nothing fades
			config.SetDataHold(DataHold.Infinite);
			renderer.Draw(0.5f, start.AddMilliseconds(5000));
			renderer.Draw(-0.5f, start.AddMilliseconds(9000));
			Assert.Equal(255, renderer.At(10, 0.5f));
		}
	}
}
