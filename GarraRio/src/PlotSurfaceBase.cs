/*
 * Abstract user control that owns an element collection and a Clipper shared with it. It forwards
 * element adds, removals, queries and redraw requests to that collection.
 */
using Velbebex.GarraRio;
using Velbebex.GarraRio.Drawing;
using System.Windows.Forms;

internal abstract partial class PlotSurfaceBase : UserControl
{
    protected ElementCollection Elements;
    /// <summary>
    /// Field initializers run before the constructor body, so _clipper already exists when it is
    /// handed to the collection.
    /// </summary>
    protected Clipper _clipper = new Clipper();
    protected DrawingFactory gzb;

    public PlotSurfaceBase()
    {
        this.Elements = new ElementCollection(this._clipper);
    }

    public Clipper Clipper
    {
        get
        {
            return this._clipper;
        }
    }

    public void AddElement(IGraphicSelectable element)
    {
        this.Elements.AddElement(element);
    }

    public System.Collections.Generic.List<IGraphicSelectable> GetElements(bool adornmentsOnly)
    {
        return this.Elements.GetElements(adornmentsOnly);
    }

    public void RemoveElement(IGraphicSelectable element)
    {
        this.Elements.RemoveElement(element);
    }

    public void RequestRedraw()
    {
        this.Elements.RequestRedraw();
    }

    protected override void Dispose(bool disposing)
    {
        // Elements are disposed whether disposing is true or false.
        this.Elements.Dispose();
        base.Dispose(disposing);
    }
}
