/*
 * Holds a plot surface's graph elements in a list ordered by Zorder, and fans hit testing and
 * disposal out over them. Adding re-sorts the list, removing keeps its order, and GetElements
 * returns a filtered copy. Two flags record whether the layout is current and whether a redraw was
 * asked for. Dispose disposes each disposable element and empties the list.
 */
using Velbebex.GarraRio.Drawing;
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class ElementCollection : IDisposable
{
    protected List<IGraphicSelectable> Elements;
    protected readonly Clipper _clipper;
    private bool layoutComputed;
    private bool redrawRequested;

    public ElementCollection(Clipper clipper)
    {
        this._clipper = clipper;
        this.Elements = new List<IGraphicSelectable>();
    }

    public void HitTest(PointF point, ISelectionAccumulator accumulator)
    {
        foreach (IGraphicSelectable element in this.Elements)
        {
            // Each element gets the point in list order, which AddElement keeps ascending by
            // Zorder. Each element decides for itself whether to add to the accumulator.
            element.SelectAtPoint(point, accumulator);
        }
    }

    public void AddElement(IGraphicSelectable element)
    {
        this.Elements.Add(element);
        // Sorting after each add keeps the list ascending by Zorder. List.Sort is unstable, so
        // elements with equal Zorder can swap places.
        this.Elements.Sort(new ZorderComparer());
    }

    public void RemoveElement(IGraphicSelectable element)
    {
        this.Elements.Remove(element);
    }

    public List<IGraphicSelectable> GetElements(bool onlyAdornments)
    {
        bool adornmentsOnly = onlyAdornments;
        // A new list is returned, so callers can change it without touching Elements.
        List<IGraphicSelectable> list = new List<IGraphicSelectable>();
        this.Elements.ForEach(delegate(IGraphicSelectable obj)
            {
                // true keeps only GraphicBase elements; false keeps every element.
                if ((obj is GraphicBase) || !adornmentsOnly)
                {
                    list.Add(obj);
                }
            });
        return list;
    }

    private static int CompareZorder(IGraphicSelectable first, IGraphicSelectable second)
    {
        return first.Zorder.CompareTo(second.Zorder);
    }

    public void InvalidateLayout()
    {
        this.layoutComputed = false;
        // Invalidating the layout also asks for a redraw.
        this.redrawRequested = true;
    }

    public void ValidateLayout()
    {
        // Marks the layout as computed, without requesting a redraw.
        this.layoutComputed = true;
    }

    public void RequestRedraw()
    {
        this.redrawRequested = true;
    }

    public void Dispose()
    {
        foreach (IGraphicSelectable element in this.Elements)
        {
            // Only elements that implement IDisposable are disposed. The list is then emptied, so
            // a second Dispose does nothing.
            IDisposable disposable = element as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        this.Elements.Clear();
    }

    private partial class ZorderComparer : IComparer<IGraphicSelectable>
    {
        /// <summary>
        /// Orders by Zorder through CompareZorder, so lower Zorder values sort first.
        /// </summary>
        public int Compare(IGraphicSelectable first, IGraphicSelectable second)
        {
            return CompareZorder(first, second);
        }
    }
}
