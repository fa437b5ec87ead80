/*
 * GDI+ pen with a colour, an optional width and a line style applied by setStyle. Settings reach a
 * drawing target through ExportTo as a GDI+ Pen, so GdiContext, whose SetPenGdiPlus throws, cannot
 * take it.
 */
using System;
using System.Drawing;

internal partial class DashedPen : Pen2, IDisposable, ISettingsExporter {
    private readonly System.Drawing.Pen pen;
    private readonly bool isMyPen = true;
    private bool disposed;
    private readonly float[][] dotPatterns = new[] {
        new[] { 18.0f, 6.0f },
        new[] { 3.0f, 3.0f }
    };

    public DashedPen(System.Drawing.Color colour, LineStyle style) {
        // GDI+ gives a Pen built from a colour alone a width of 1.
        pen = new System.Drawing.Pen(colour);
        setStyle(style);
    }

    public DashedPen(System.Drawing.Color colour, LineStyle style, float width) {
        pen = new System.Drawing.Pen(colour, width);
        setStyle(style);
    }

    public void ExportTo(IPenBrushTarget settable) {
        settable.SetPenGdiPlus(pen);
    }

    public void Dispose() {
        if (disposed) {
            return;
        }

        // isMyPen is always true here, so the pen is always released, and only once.
        if (isMyPen) {
            pen.Dispose();
        }
        disposed = true;
    }

    public float Width {
        get { return pen.Width; }
    }
}
