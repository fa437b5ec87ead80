/// <summary>
/// The SI prefixes, each valued at its power of ten.
/// </summary>
public enum EngineeringMagnitude
{
	Yocto = -24,
	Zepto = -21,
	Atto = -18,
	Femto = -15,
	Velbebex = -12,
	Nano = -9,
	Micro = -6,
	Milli = -3,
	Unity = 0,
	Kilo = 3,
	Mega = 6,
	Giga = 9,
	Tera = 12,
	Peta = 15,
	Exa = 18,
	Zetta = 21,
	Yotta = 24
}
