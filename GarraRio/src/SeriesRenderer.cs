internal sealed partial class SeriesRenderer
{
    private readonly AxisTransform2 horizontalTransform;

    private readonly AxisTransform2 verticalTransform;

    /// <summary>
    /// Created on the first ApplyClip and reused after that, bound to this renderer's graphics.
    /// </summary>
    private Velbebex.GarraRio.Drawing.Clipper _clipper;

    private readonly System.Drawing.Graphics graphics;

    private readonly TracePlotter tracePlotter;

    /// <summary>
    /// The vertical transform belongs to this series' axis. The trace plotter stays null unless the
    /// style marks traces (barbs).
    /// </summary>
    internal SeriesRenderer(GraphView graph, Series axisData)
    {
        horizontalTransform = graph.Host.GetHorizontalTransform();
        verticalTransform = graph.Host.GetPointTransformFor(axisData);
        graphics = graph.Graphics();
        _clipper = null;

        if (graph.LabelStyles.GetStyle().UseBarbs)
        {
            tracePlotter = new TracePlotter(graph, axisData);
        }
    }

    private void ApplyClip(AxisLayout axisLayout)
    {
        if (_clipper == null)
        {
            _clipper = new Velbebex.GarraRio.Drawing.Clipper();
            _clipper.SetGraphics(graphics);
        }

        // The layout is reassigned on each call, so the clip follows the layout passed most
        // recently.
        _clipper.AxisLayout = axisLayout;
        _clipper.SetClip();
    }

    public void ReleaseClip()
    {
        // Does nothing before the first ApplyClip, because no clipper exists yet.
        if (_clipper != null)
        {
            _clipper.ClearClip();
        }
    }
}
