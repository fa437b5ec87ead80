using System;
using System.Drawing;
using Xunit;

namespace GarraRio.Tests
{
	public class FormulaTests
	{
		[Fact]
		public void UnitsFormatWithTheirPrefixes()
		{
			Assert.Equal("mV", EngineeringUnit.Volts.GetShortSiName(EngineeringMagnitude.Milli));
			Assert.Equal("megahertz", EngineeringUnit.Hertz.GetFullSiName(EngineeringMagnitude.Mega));
			Assert.Throws<InvalidOperationException>(() => EngineeringUnit.Decibel.GetShortSiName(EngineeringMagnitude.Kilo));
		}
	}
}
