/*
 * Picks a range multiplier like the linear factoriser, except each end's exponent is taken after
 * adding half its leading power of ten, so a value that rounds up crosses into the next decade.
 * For example, 950 gives exponent 3 and a multiplier of 0.001. BestPrecisionMultiplier returns the
 * range multiplier unchanged.
 */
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
	private static int RoundedExponent(double value) {
		double num = Math.Floor(Math.Log10(Math.Abs(value)));
		double num2 = 0.5 * Math.Pow(10.0, num);
		return (int)Math.Floor(Math.Log10(Math.Abs(value) + num2));
	}
	/// <summary>
	/// The multiplier is a power of 1000 from the larger rounded exponent of the two ends.
	/// </summary>
	public void Calculate(double minVisible, double maxVisible) {
		int num = maxVisible - baseValue != 0 ? RoundedExponent(maxVisible - baseValue) : int.MinValue;
		int num2 = minVisible - baseValue != 0 ? RoundedExponent(minVisible - baseValue) : int.MinValue;
		int num3 = Math.Max(num, num2);
		if (num3 == int.MinValue) {
			num3 = 0;
		} else if (num3 < 0) {
			// Lowered by 2 before the truncating division, as in the linear factoriser, so
			// negative exponents round down to a multiple of three.
			num3 -= 2;
		}
		this.multiplier = Math.Pow(10.0, -((int)(num3 / 3.0) * 3));
	}
	public double BestPrecisionMultiplier(double value) {
		return this.multiplier;
	}
	private double multiplier;
	private double baseValue;
}
