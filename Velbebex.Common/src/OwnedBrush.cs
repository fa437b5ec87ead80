/*
 * GDI+ brush holder for solid, hatched or caller-supplied brushes. It hands the brush over through
 * ExportTo and disposes it only if it created it.
 */
using System;
using System.Drawing;

internal class OwnedBrush : Brush2, IDisposable, ISettingsExporter {
    private readonly Brush brush;
    private bool disposed;
    private readonly bool isMyBrush = true;

    public OwnedBrush(System.Drawing.Color colour) {
        brush = new SolidBrush(colour);
    }

    public OwnedBrush(
        System.Drawing.Color foreColour,
        System.Drawing.Color backColour,
        System.Drawing.Drawing2D.HatchStyle hatch) {
        brush = new System.Drawing.Drawing2D.HatchBrush(hatch, foreColour, backColour);
    }

    /// <summary>
    /// A wrapped brush stays owned by the caller, so Dispose leaves it alone.
    /// </summary>
    public OwnedBrush(Brush brush) {
        this.brush = brush;
        isMyBrush = false;
    }

    public void Dispose() {
        if (disposed) {
            return;
        }

        if (isMyBrush) {
            brush.Dispose();
        }
        disposed = true;
    }

    public void ExportTo(IPenBrushTarget settable) {
        // Exports a GDI+ brush, so only targets that accept GDI+ brushes, such as GdiPlusContext,
        // can take it.
        settable.SetBrushGdiPlus(brush);
    }
}
