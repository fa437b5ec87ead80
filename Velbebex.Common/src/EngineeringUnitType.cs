/// <summary>
/// The built-in engineering units; Custom for units made by name.
/// </summary>
public enum EngineeringUnitType
{
	Custom,
	Volts,
	Amps,
	Seconds,
	Hertz,
	Decibel,
	Degrees,
	Ohms,
	BitsPerSecond,
	TimesPerDiv
}
