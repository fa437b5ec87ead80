using Velbebex;

internal class FixedDigitFormatter : INumberFormatter {
	/// <summary>
	/// Digit characters 1 to 9, with no zero.
	/// </summary>
	private static char[] digits = new char[]
	{
		'1', '2', '3', '4', '5', '6', '7', '8', '9'
	};
}
