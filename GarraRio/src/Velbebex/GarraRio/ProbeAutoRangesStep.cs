namespace Velbebex.GarraRio
{
	partial class ProbeAutoRangesStep
	{
		/// <summary>
		/// The probe being made by the wizard
		/// </summary>
		readonly ProbeSetting _probe;
	}
}
