/*
 * Clears a Graphics to a colour, falling back to a solid fill of the given rectangle when
 * Graphics.Clear throws.
 */
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;

public static class GraphicsExtensions
{
    public static void ClearGraphics(Graphics graphics, Color colour, Size size)
    {
        ClearGraphics(graphics, colour, new Rectangle(Point.Empty, size));
    }
    
    public static void ClearGraphics(Graphics graphics, Color colour, Rectangle clip)
    {
        try
        {
            graphics.Clear(colour);
        }
        catch (ExternalException ex)
        {
            // The failure is logged as a warning and drawing continues; the fill covers only the
            // rectangle, not the whole surface.
            Log2.WriteException(TraceLevel.Warning, "Graphics.Clear threw exception", ex);
            using (Brush brush = new SolidBrush(colour))
            {
                graphics.FillRectangle(brush, clip);
            }
        }
    }
}
