using System.Drawing;
using System.Drawing.Printing;

/// <summary>
/// Something a print document prints page by page.
/// </summary>
internal interface IPrintable
{
	void PrintPage(PrintPageEventArgs e, int pageIndex, PrinterSettings printerSettings);

	void EndPrint();

	void SetPrintableArea(SizeF size);
}
