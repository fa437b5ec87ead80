using System.Windows.Forms;
using Velbebex.Common.Power;

public partial class PowerModeMonitor
{
	/// <summary>
	/// Battery while the power line is off; mains otherwise, also when the status is unknown.
	/// </summary>
	private static PowerMode getCurrentMode()
	{
		return SystemInformation.PowerStatus.PowerLineStatus == PowerLineStatus.Offline ? PowerMode.Battery : PowerMode.Mains;
	}
}
