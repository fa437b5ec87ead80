namespace Velbebex.Common.Power
{
	/// <summary>
	/// Where the computer takes its power from.
	/// </summary>
	public enum PowerMode
	{
		Mains,
		Battery
	}
}
