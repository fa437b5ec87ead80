/*
 * Turns axis values into label text. CalculateRange makes the factoriser pick a multiplier for the
 * visible range. FormatValue then subtracts the factoriser's base and passes the difference, that
 * multiplier and a precision to the number-format strategy. FormatWithStrategy and
 * FormatValueString skip the base and take the multiplier from the caller. The display objects
 * made here wrap the same factoriser and this formatter, so they read whatever base and multiplier
 * the last CalculateRange left.
 */
using Velbebex;

class AxisFormatter {
	internal AxisFormatter(AxisFactoriser axisFactoriser, int numDigits, INumberFormatter strategy) {
		this.axisFactoriser = axisFactoriser;
		this.numDigits = numDigits;
		this.strategy = strategy;
	}
	public void CalculateRange(double minVisible, double maxVisible) {
		axisFactoriser.Calculate(minVisible, maxVisible);
	}
	public string FormatValue(double value, int precision) {
		// The multiplier used is the one the last CalculateRange produced, so that call should
		// come first for the range being labelled.
		return this.FormatRelative(value - this.BaseValue(), precision);
	}
	public string FormatWithStrategy(double value, double multiplier, int precision) {
		return strategy.ToString(value, precision, multiplier);
	}
	public string FormatValueString(double value, double multiplier) {
		// Uses the digit count fixed at construction in place of a caller's precision, and does
		// not subtract the base.
		return this.FormatWithStrategy(value, multiplier, numDigits);
	}
	/// <summary>
	/// The unit with the prefix of the current multiplier (mV at a multiplier of 1000).
	/// </summary>
	public string GetUnitAsString(EngineeringUnit unit) {
		if (!unit.IsSIUnit) {
			return unit.ShortName;
		}
		// The multiplier's Log10 is negated and rounded to an integer: 1000 gives -3 and 1 gives
		// 0. That integer is then cast to EngineeringMagnitude.
		return unit.GetShortSiName((EngineeringMagnitude)(int)System.Math.Round(-System.Math.Log10(this.Multiplier())));
	}
	internal AxisValueDisplay CreateDisplay() {
		return new AxisValueDisplay(axisFactoriser, this);
	}
	internal ScaledAxisLabel CreateMultiplierDisplay() {
		return new ScaledAxisLabel(axisFactoriser, this);
	}
	private double Multiplier() {
		return axisFactoriser.Multiplier;
	}
	private double BaseValue() {
		return axisFactoriser.Base;
	}
	private string FormatScaled(double val, int precision) {
		return strategy.ToString(val, precision, this.Multiplier());
	}
	private string FormatRelative(double val, int precision) {
		return this.FormatScaled(val, precision);
	}
	private readonly AxisFactoriser axisFactoriser;
	private readonly int numDigits;
	private readonly INumberFormatter strategy;
}
