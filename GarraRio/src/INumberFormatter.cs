/// <summary>
/// Formats a double as text, given a precision and a multiplier.
/// </summary>
internal interface INumberFormatter
{
	string ToString(double val, int precision, double multiplier);
}
