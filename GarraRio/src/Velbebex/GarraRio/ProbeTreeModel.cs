namespace Velbebex.GarraRio
{
	/// <summary>
	/// The model behind the custom probes tree; the tree panel creates it with the tree.
	/// </summary>
	class ProbeTreeModel
	{
	}
}
