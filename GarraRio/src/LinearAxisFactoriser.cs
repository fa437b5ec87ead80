/*
 * Chooses a power-of-1000 multiplier for an axis range. Calculate takes the larger decimal
 * exponent of the two ends, measured from the base, and truncates it to a multiple of three.
 * BestPrecisionMultiplier then adjusts that multiplier for a single value by further powers of
 * 1000 when the scaled value is below 1 or at least a million.
 */
using System;
using Velbebex;

internal class LinearAxisFactoriser : AxisFactoriser {
	public void Calculate(double minVisible, double maxVisible) {
		int num;
		if (maxVisible - baseValue != 0) {
			num = Exponent(maxVisible - baseValue);
		} else {
			num = int.MinValue;
		}
		int num2;
		if (minVisible - baseValue != 0) {
			num2 = Exponent(minVisible - baseValue);
		} else {
			num2 = int.MinValue;
		}
		int num3 = Math.Max(num, num2);
		// When both ends equal the base, both exponents stay int.MinValue; this becomes 0, giving
		// a multiplier of 1.
		if (num3 == int.MinValue) {
			num3 = 0;
		} else if (num3 < 0) {
			// The int cast truncates toward zero, so negatives are lowered first. For an end of
			// 0.05 from the base, the exponent -2 becomes -4, then -1 times 3 is -3, giving a
			// multiplier of 1000 and a label of 50.
			num3 -= 2;
		}
		int num4 = (int)(num3 / 3.0) * 3;
		this.multiplier = Math.Pow(10.0, -num4);
	}
	public double Base {
		get {
			return baseValue;
		}
	}
	public double Multiplier {
		get {
			return this.multiplier;
		}
	}
	public double BestPrecisionMultiplier(double value) {
		double num = Multiplier;
		double num2 = value * num;
		if (Math.Abs(num2) < 1000000.0) {
			if (Math.Abs(num2) < 1.0) {
				// A scaled value of 0.0005 gives log base 1000 of about -1.1, which rounds up in
				// size to 2; the multiplier grows by a million, so the value reads as 500.
				int num3 = (int)Math.Ceiling(Math.Abs(Math.Log(Math.Abs(num2), 1000.0)));
				double num4 = Math.Pow(1000.0, num3);
				num *= num4;
			}
		} else if (Math.Abs(num2) > 1.0) {
			int num5 = (int)Math.Ceiling(Math.Log(Math.Abs(num2), 1000.0));
			double num6 = Math.Pow(1000.0, num5);
			num /= num6;
		}
		return num;
	}
	private int Exponent(double value) {
		return (int)Math.Floor(Math.Log10(Math.Abs(value)));
	}
	private double baseValue;
	private double multiplier;
}
