using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Native GDI brush; exports only to GDI targets. A hatch brush draws its gaps in the DC's
/// background colour and mode.
/// </summary>
internal class GdiBrush : Brush2
{
    private readonly IntPtr brushHandle;
    private bool disposed;

    public GdiBrush(Color colour)
    {
        brushHandle = GdiNative.CreateSolidBrush(GdiNative.ColorToRgb(colour));
    }

    /// <summary>
    /// HatchStyle Horizontal to DiagonalCross have the values of GDI's HS_ styles.
    /// </summary>
    public GdiBrush(Color colour, HatchStyle hatch)
    {
        brushHandle = GdiNative.CreateHatchBrush((int)hatch, GdiNative.ColorToRgb(colour));
    }

    public void ExportTo(IPenBrushTarget settable)
    {
        settable.SetBrushGdi(brushHandle);
    }

    public void Dispose()
    {
        Release();
        GC.SuppressFinalize(this);
    }

    ~GdiBrush()
    {
        Release();
    }

    private void Release()
    {
        if (disposed)
        {
            return;
        }
        GdiNative.DeleteObject(brushHandle);
        disposed = true;
    }
}
