using System.Collections.Generic;

/// <summary>
/// The graph's drawing surface: the editors (rulers, handles, labels) placed on the graph, handed
/// on to the plot control it is bound to, and the repaint requests of the graph.
/// </summary>
internal abstract class GraphSurface
{
    private readonly List<IGraphicSelectable> editors = new List<IGraphicSelectable>();
    private PlotSurfaceBase plot;
    private bool suppressed;

    public void AddEditor(IGraphicSelectable editor)
    {
        if (editors.Contains(editor))
        {
            return;
        }
        editors.Add(editor);
        if (plot != null)
        {
            plot.AddElement(editor);
        }
        Repaint();
    }

    public void RemoveEditor(IGraphicSelectable editor)
    {
        if (!editors.Remove(editor))
        {
            return;
        }
        if (plot != null)
        {
            plot.RemoveElement(editor);
        }
        Repaint();
    }

    /// <summary>
    /// The editors of the given type; null when there are none.
    /// </summary>
    public List<IGraphicSelectable> GetTypes(System.Type type)
    {
        List<IGraphicSelectable> found = editors.FindAll(type.IsInstanceOfType);
        return found.Count > 0 ? found : null;
    }

    /// <summary>
    /// Binds the surface to a plot control, which then holds every editor for hit testing.
    /// </summary>
    public void a(PlotSurfaceBase surface, bool withEditors)
    {
        plot = surface;
        if (withEditors)
        {
            foreach (IGraphicSelectable editor in editors)
            {
                surface.AddElement(editor);
            }
        }
    }

    /// <summary>
    /// Draws the graph at the plot control's size into the back buffer.
    /// </summary>
    public abstract void a(PlotSurfaceBase surface);

    /// <summary>
    /// Whether the surface is bound to a plot control.
    /// </summary>
    public bool a()
    {
        return plot != null;
    }

    public void SuppressUpdates(bool suppress)
    {
        suppressed = suppress;
        if (!suppress)
        {
            Repaint();
        }
    }

    public void Repaint()
    {
        if (suppressed)
        {
            return;
        }
        if (plot != null)
        {
            plot.RequestRedraw();
            plot.Invalidate();
        }
    }
}
