using System;
using System.Windows.Forms;
using Velbebex.Common.Power;

public partial class PowerModeMonitor
{
	/// <summary>
	/// Battery while the power line is off; mains otherwise, also when the status is unknown or
	/// the platform can't tell it (Mono has no power status).
	/// </summary>
	private static PowerMode getCurrentMode()
	{
		try
		{
			return SystemInformation.PowerStatus.PowerLineStatus == PowerLineStatus.Offline ? PowerMode.Battery : PowerMode.Mains;
		}
		catch (NotImplementedException)
		{
			return PowerMode.Mains;
		}
	}
}
