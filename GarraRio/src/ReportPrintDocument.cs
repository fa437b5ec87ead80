/*
 * Connects PrintDocument events to an IPrintable. For each page it reads the printer's
 * capabilities, turns color off if the printer lacks it and passes the printable area on, all
 * before the printable draws the page at _pageIndex. At the end of the job the printable's
 * EndPrint restores its state. Pages default to landscape and color.
 */
using System;
using System.Drawing.Printing;

internal partial class ReportPrintDocument : PrintDocument
{
    public readonly IPrintable Printable;

    public ReportPrintDocument(IPrintable printable)
    {
        Printable = printable;
        ApplyDefaultPageSettings();
    }

    protected override void OnPrintPage(PrintPageEventArgs e)
    {
        // Must run before PrintPage so the printable lays out the page using this page's area.
        UpdatePrinterCapabilities(e);
        base.OnPrintPage(e);
        Printable.PrintPage(e, _pageIndex, PrinterSettings);
    }

    protected override void OnEndPrint(PrintEventArgs e)
    {
        Printable.EndPrint();
        base.OnEndPrint(e);
    }

    private void UpdatePrinterCapabilities(PrintPageEventArgs e)
    {
        // The device context is taken and released around the capability query.
        IntPtr hdc = e.Graphics.GetHdc();
        PrinterCapabilities capabilities = new PrinterCapabilities(e.PageSettings);
        // Color stays on only if it was requested and the printer supports it.
        e.PageSettings.Color &= capabilities.SupportsColor();
        Printable.SetPrintableArea(capabilities.GetPrintableArea());
        e.Graphics.ReleaseHdc(hdc);
    }

    private void ApplyDefaultPageSettings()
    {
        DefaultPageSettings.Landscape = true;
        DefaultPageSettings.Color = true;
    }
}
