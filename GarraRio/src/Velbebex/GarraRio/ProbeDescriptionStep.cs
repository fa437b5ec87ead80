namespace Velbebex.GarraRio
{
	partial class ProbeDescriptionStep
	{
		/// <summary>
		/// The probe being made by the wizard
		/// </summary>
		readonly ProbeSetting _probe;
	}
}
