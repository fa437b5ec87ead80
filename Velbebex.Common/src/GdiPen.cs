/// <summary>
/// Wraps a native GDI pen and passes its handle to a target through ExportTo. The disposed flag
/// makes sure the handle is deleted only once, by either Dispose or the finalizer. Width returns
/// the float width as given, not the rounded value sent to GDI.
/// </summary>
internal class GdiPen : Pen2, System.IDisposable, ISettingsExporter
{
    private nint penHandle;

    private bool disposed;

    private float width;

    public GdiPen(System.Drawing.Color colour, LineStyle style, float width)
    {
        this.width = width;
        int roundedWidth = (int)System.Math.Round((double)width);
        GdiNative.PenStyleHandle penStyle = style;
        // Widths that round to 1 or less are sent as 0, so 1.4 becomes 0.
        if (roundedWidth <= 1)
        {
            roundedWidth = 0;
        }
        this.penHandle = GdiNative.CreatePen(penStyle, roundedWidth, GdiNative.ColorToRgb(colour));
    }

    public void Dispose()
    {
        Dispose(true);
        System.GC.SuppressFinalize(this);
    }

    ~GdiPen()
    {
        Dispose(false);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposed)
        {
            return;
        }
        GdiNative.DeleteObject(this.penHandle);
        disposed = true;
    }

    public void ExportTo(IPenBrushTarget settable)
    {
        settable.SetPenGdi(this.penHandle);
    }

    public float Width
    {
        get
        {
            return width;
        }
    }
}
