/*
 * Creates pens, brushes and back buffers for one of two drawing paths fixed at construction: GDI
 * objects when useGdi is true, GDI+ ones otherwise.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

public class GraphicsFactory : IGraphicsFactory
{
    private bool useGdi;

    public GraphicsFactory(bool useGdi)
    {
        this.useGdi = useGdi;
    }

    public Pen2 CreatePen(PenSpecification penSpecification)
    {
        if (useGdi)
        {
            return penSpecification.CreateGdiPen();
        }
        else
        {
            return penSpecification.CreateGdiPlusPen();
        }
    }

    public Brush2 CreateBrush(Color colour)
    {
        if (useGdi)
        {
            return new GdiBrush(colour);
        }
        else
        {
            return new OwnedBrush(colour);
        }
    }

    public Brush2 CreateBrush(Color colour, HatchStyle hatch)
    {
        if (useGdi)
        {
            return new GdiBrush(colour, hatch);
        }
        else
        {
            // The GDI+ hatch brush gets a transparent background colour, so only the hatch lines
            // are painted.
            return new OwnedBrush(colour, Color.Transparent, hatch);
        }
    }

    public IBlittableBuffer CreateBuffer(Graphics compatibleGraphics, Size size)
    {
        if (useGdi)
        {
            return new BackBuffer(compatibleGraphics, size);
        }
        else
        {
            // compatibleGraphics is only needed by the GDI buffer; the bitmap buffer depends on
            // size alone.
            return BitmapBackBuffer.Create(size);
        }
    }

    public bool GDI
    {
        get
        {
            return useGdi;
        }
    }
}
