using System;
using Velbebex;

internal class FixedDigitFormatter : INumberFormatter {
	/// <summary>
	/// Digit characters 1 to 9, with no zero.
	/// </summary>
	private static char[] digits = new char[]
	{
		'1', '2', '3', '4', '5', '6', '7', '8', '9'
	};
	/// <summary>
	/// Shows precision significant digits with trailing zeros kept (at most 10 decimals); a value
	/// that rounds to zero loses its minus sign.
	/// </summary>
	public string ToString(double val, int precision, double multiplier) {
		val *= multiplier;
		int integerDigits = val == 0 ? 1 : Math.Max(1, (int)Math.Floor(Math.Log10(Math.Abs(val))) + 1);
		string text = val.ToString("F" + Math.Max(0, Math.Min(precision - integerDigits, 10)));
		if (text.IndexOfAny(digits) < 0) {
			text = text.TrimStart('-');
		}
		return text;
	}
}
