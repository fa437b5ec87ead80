/*
 * Formats the value times the multiplier with a custom pattern that forces one decimal and adds
 * optional ones up to precision digits. For example, 12.5 at precision 4 gives the pattern 0.0#
 * and the text "12.5".
 */
using System;
using Velbebex;

internal class HashPatternFormatter : INumberFormatter {
	public string ToString(double val, int precision, double multiplier) {
		val *= multiplier;
		double num = Math.Abs(val);
		string text = "0";
		int num2 = (int)Math.Floor(Math.Log10(num));
		int num3 = Math.Min((num2 > 0 ? precision - num2 : precision) - 1, 10);
		if (num3 > 0) {
			text = text + ".0" + new string('#', num3 - 1);
		}
		return val.ToString(text);
	}
}
