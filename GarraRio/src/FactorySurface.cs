/*
 * Stores the drawing factory given to Initialise in the inherited gzb field and does nothing else.
 */
using Velbebex.GarraRio.Drawing;

internal class FactorySurface : PlotSurfaceBase
{
    public virtual void Initialise(DrawingFactory drawingFactory)
    {
        this.gzb = drawingFactory;
    }
}
