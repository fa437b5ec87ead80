/// <summary>
/// Draws a Series on a GraphView, with a cancel latch, a write-only minimum time and a buffer
/// value.
/// </summary>
internal interface IDrawable
{
	void SetCancel(FlagLatch jobInterruptFlag);

	void Draw(GraphView graph, Series axisData);

	float MinimumTime { set; }

	uint Buffer { get; }
}
