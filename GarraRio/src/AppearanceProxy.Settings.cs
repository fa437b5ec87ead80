using Velbebex.GarraRio;

/// <summary>
/// The graph settings the packet callouts read.
/// </summary>
internal partial class AppearanceProxy
{
	public AppearanceProxy GetSettings()
	{
		return this;
	}

	/// <summary>
	/// True for a time-domain graph (scope, persistence): its horizontal axis is the time base.
	/// </summary>
	public bool GetTimeBase()
	{
		return viewType == ViewType.ScopeView || viewType == ViewType.PersistanceView;
	}
}
