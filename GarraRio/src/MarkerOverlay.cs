using System;
using System.Drawing;
using Velbebex.GarraRio.Drawing;

/// <summary>
/// The mark left on the plot where a trigger-marker drag was taken up, shown until the drag ends.
/// </summary>
internal sealed class MarkerOverlay : GraphicBase, IDisposable
{
    private PointF location;
    private bool shown;

    public MarkerOverlay(IGraphHost host)
        : base(new Rectangle(-5, -5, 11, 11), host, ZOrder.AfterWaveforms)
    {
    }

    public void MoveTo(PointF point)
    {
        location = point;
        shown = true;
    }

    public void Reset()
    {
        shown = false;
    }

    public void Dispose()
    {
        Reset();
    }

    protected override bool DoGetVisibility()
    {
        return shown;
    }

    protected override PointF DoGetScreenLocation()
    {
        return location;
    }

    /// <summary>
    /// Only a mark: the pointer picks the marker's handle beneath it instead.
    /// </summary>
    public override void SelectAtPoint(PointF point, ISelectionAccumulator selectionAccumulator)
    {
    }

    public override void SetClip(Clipper clipper)
    {
        clipper.SetClip();
    }
}
