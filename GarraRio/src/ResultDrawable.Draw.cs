/// <summary>
/// ResultDrawable's drawing: the samples as a trace over their buffer indices.
/// </summary>
internal partial class ResultDrawable
{
    private readonly float[] values;

    private readonly float[] xValues;

    public float MinimumTime
    {
        set { }
    }

    public void Draw(GraphView graph, Series axisData)
    {
        new SeriesRenderer(graph, axisData).Plot(graph.GetAxisLayout(), axisData.Colour(), indices.Minimum, values, xValues);
    }
}
