using System;
using Velbebex;

internal class LogAxisFactoriser : AxisFactoriser {
	public double Base {
		get {
			return this.baseValue;
		}
	}
	public double Multiplier {
		get {
			return multiplier;
		}
	}
	/// <summary>
	/// Rounds to the nearest leading digit before taking the exponent. For example, 950 + 50 = 1000
	/// gives 3.
	/// </summary>
	private static int RoundedExponent(double value) {
		double num = Math.Floor(Math.Log10(Math.Abs(value)));
		double num2 = 0.5 * Math.Pow(10.0, num);
		return (int)Math.Floor(Math.Log10(Math.Abs(value) + num2));
	}
	private double multiplier;
	private double baseValue;
}
