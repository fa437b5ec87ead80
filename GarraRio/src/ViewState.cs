using System.Collections.Generic;

/// <summary>
/// The axis states a graph records while a view change runs: the time axis's and each series'.
/// </summary>
internal class ViewState
{
	private readonly Dictionary<Series, AxisState> seriesStates = new Dictionary<Series, AxisState>();
	private AxisState timeState;

	public AxisState TimeState()
	{
		return timeState;
	}

	public void SetTimeState(AxisState state)
	{
		timeState = state;
	}

	public void SetSeriesState(Series series, AxisState state)
	{
		seriesStates[series] = state;
	}

	/// <summary>
	/// Null for a series with no recorded state.
	/// </summary>
	public AxisState GetSeriesState(Series series)
	{
		AxisState state;
		seriesStates.TryGetValue(series, out state);
		return state;
	}
}
