namespace Velbebex.GarraRio.Drawing
{
	/// <summary>
	/// Drawing order of the graph's elements: lower values are drawn first.
	/// </summary>
	internal enum ZOrder
	{
		Background = 0,
		Grid = 10,
		AfterWaveforms = 1000
	}
}
