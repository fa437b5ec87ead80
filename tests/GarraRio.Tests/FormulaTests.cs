/*
 * Builds a VariableRepository from two fixed channels, A = 1, 2, 3, 4 and B = 10, 20, 30, 40, each
 * on a 1 ms axis with a ±100 V range. It checks the results of maths formulas over them, then the
 * naming of units. EvaluateBlock returns null when the repository gives no variable for a formula,
 * and UnknownNameIsRefused relies on that.
 */
using System;
using System.Drawing;
using Xunit;

namespace GarraRio.Tests
{
	public class FormulaTests
	{
		/// <summary>A device channel as the repository receives it: fixed samples over a 1 ms axis.</summary>
		class Channel : Variable
		{
			readonly float[] data;

			public Channel(string name, params float[] data)
			{
				Name = name;
				this.data = data;
			}

			public string Name { get; }
			public string LocalisedName { get { return Name; } }
			public bool IsConstant { get { return false; } }
			public bool IsFrequency { get { return false; } }
			public uint NumDataSources { get { return 1; } }
			public bool CanEvaluate(uint bufferIndex) { return true; }

			public DataBlock[] Evaluate(bool calculateResult, uint bufferIndex)
			{
				var range = new Range<float>(-100, 100);
				var axis = new EquidistantNumberArray(0, 1e-3f, data.Length, EngineeringUnit.Seconds);
				// Each evaluation hands out a copy, so writing into the block's data leaves the
				// channel's samples unchanged.
				return new[] { new DataBlock((float[])data.Clone(), range, range, EngineeringUnit.Volts, new Range<int>(0, data.Length - 1), axis, false) };
			}
		}

		static float[] Evaluate(string formula)
		{
			DataBlock result = EvaluateBlock(formula);
			return result == null ? null : result.Data;
		}

		static DataBlock EvaluateBlock(string formula)
		{
			var repository = new VariableRepository(new Variable[] { new Channel("A", 1, 2, 3, 4), new Channel("B", 10, 20, 30, 40) });
			Variable result = repository.GetVariable(new MathsFormula(formula, Color.Red, null, null, null));
			return result == null ? null : result.Evaluate(true, 0)[0];
		}

		[Fact]
		public void OperatorsFollowPrecedence()
		{
			Assert.Equal(new float[] { 21, 42, 63, 84 }, Evaluate("{A}+2*{B}"));
			// For the first sample, (1 + 1) × 10 − 1² = 19.
			Assert.Equal(new float[] { 19, 56, 111, 184 }, Evaluate("({A}+1)*{B}-{A}^2"));
			Assert.Equal(new float[] { 10, 80, 270, 640 }, Evaluate("{A}^2*{B}"));
			// Powers group from the right: A^(3^2) = A^9, so 2 gives 512; grouped from the left it
			// would be (2^3)^2 = 64.
			Assert.Equal(new float[] { 1, 512, 19683, 262144 }, Evaluate("{A}^3^2"));
			Assert.Equal(new float[] { 4, 9, 16, 25 }, Evaluate("({A}+1)^2"));
			Assert.Equal(new float[] { 10, 20, 30, 40 }, Evaluate("{B}/exp({A}-{A})"));
			float[] halfPi = Evaluate("{A}*pi/2");
			Assert.NotNull(halfPi);
			// A[1] is 2, and 2 × pi / 2 = pi.
			Assert.Equal(Math.PI, halfPi[1], 5);
			// ±100 over ±0.1 spans ±1000, past the dividend's own ±100
			Assert.Equal(1000f, EvaluateBlock("{A}/({B}/1000)").Range.Max, 1);
		}

		[Fact]
		public void FunctionAppliesToBracketedExpression()
		{
			Assert.Equal(new float[] { 4, 3, 2, 1 }, Evaluate("abs({A}-5)"));
			// samples 1, 2, 3, 4 at 1 ms: a slope of 1000 per second; the ends have no neighbour
			Assert.Equal(1000f, Evaluate("derivative({A})")[1], 0);
			Assert.Equal(new float[] { 0, 0, 0, 0 }, Evaluate("norm({A}-{A})"));
		}

		[Fact]
		public void UnknownNameIsRefused()
		{
			// C is not one of the repository's variables.
			Assert.Null(Evaluate("{A}+{C}"));
		}

		[Fact]
		public void UnitsFormatWithTheirPrefixes()
		{
			Assert.Equal("mV", EngineeringUnit.Volts.GetShortSiName(EngineeringMagnitude.Milli));
			Assert.Equal("megahertz", EngineeringUnit.Hertz.GetFullSiName(EngineeringMagnitude.Mega));
			// The decibel takes no Kilo prefix here, and the call throws.
			Assert.Throws<InvalidOperationException>(() => EngineeringUnit.Decibel.GetShortSiName(EngineeringMagnitude.Kilo));
		}
	}
}
