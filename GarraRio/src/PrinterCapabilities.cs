using System.Drawing;
using System.Drawing.Printing;

/// <summary>
/// What the printer of a page can do, taken from the page's print settings (no device context is
/// queried).
/// </summary>
internal sealed class PrinterCapabilities
{
    private readonly PageSettings pageSettings;

    public PrinterCapabilities(PageSettings pageSettings)
    {
        this.pageSettings = pageSettings;
    }

    public bool SupportsColor()
    {
        return pageSettings.PrinterSettings.SupportsColor;
    }

    /// <summary>
    /// The printable size in hundredths of an inch, turned with the page; the whole page where the
    /// printer reports no printable area (Mono).
    /// </summary>
    public SizeF GetPrintableArea()
    {
        RectangleF area = pageSettings.PrintableArea;
        if (area.IsEmpty)
        {
            return pageSettings.Bounds.Size;
        }
        return pageSettings.Landscape ? new SizeF(area.Height, area.Width) : area.Size;
    }
}
