using System.Collections.Generic;

/// <summary>
/// Where a channel's samples cross their mid level (LevelAnalyzer.FindCrossings), kept once in the
/// measurement store for the measurements that share them.
/// </summary>
internal class CrossingPoints
{
	public CrossingPoints(List<int> crossings, bool startsHigh)
	{
		Crossings = crossings;
		StartsHigh = startsHigh;
	}

	public List<int> Crossings { get; }

	public bool StartsHigh { get; }
}
