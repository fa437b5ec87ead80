/*
 * Wraps an axis layout and its row renderer as a graph element on the grid layer. For selection
 * and clipping it is inert: SelectAtPoint collects nothing, SelectableAtPoint returns false,
 * SetClip clears the clip, and it reports no need to be recreated or completed.
 */
using Velbebex.GarraRio.Drawing;
using System.Drawing;

internal class AxisRowElement : IGraphicSelectable
{
    private bool visible = true;
    private readonly AxisRowRenderer axisRowRenderer;
    private readonly AxisLayout axisLayout;
    private GraphView graph;

    public AxisRowElement(AxisLayout axisLayout, AxisRowRenderer axisRowRenderer, GraphView graphInner)
    {
        this.axisLayout = axisLayout;
        this.axisRowRenderer = axisRowRenderer;
        this.graph = graphInner;
    }

    public void SelectAtPoint(PointF point, ISelectionAccumulator selectionAccumulator)
    {
    }

    public void SetVisible(bool value)
    {
        this.visible = value;
    }

    /// <summary>
    /// Clears the clip instead of setting it, unlike the data set elements, so no clip region
    /// applies to this element.
    /// </summary>
    public void SetClip(Clipper clipper)
    {
        clipper.ClearClip();
    }

    public ZOrder Zorder
    {
        get
        {
            return ZOrder.Grid;
        }
    }

    public bool NeedsRecreate
    {
        get
        {
            return false;
        }
    }

    public bool NeedsComplete
    {
        get
        {
            return false;
        }
    }

    public bool SelectableAtPoint(Point point)
    {
        return false;
    }
}
