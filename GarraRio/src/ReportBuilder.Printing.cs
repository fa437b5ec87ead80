/*
 * Keeps the parts of a printed report and lays them out on a single page. SetMeasurements turns
 * measurements into an untyped six-column table. PrintPage draws from the top margin down, moving
 * a running y past each block, while the footer line is fixed to the bottom margin; each optional
 * block is skipped when it has no data.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;

internal partial class ReportBuilder
{
    private GraphView2 _pagePrinterGraph;
    private GraphView2 _siblingPagePrinterGraph;
    private MarkerGroup _markers;
    private MarkerGroup _siblingMarkers;

    public void SetMarkers(MarkerGroup markers)
    {
        _markers = markers;
    }

    public void SetSiblingMarkers(MarkerGroup markers)
    {
        _siblingMarkers = markers;
    }

    /// <summary>
    /// One row per measurement: name, channel, value and its statistics.
    /// </summary>
    public void SetMeasurements(BindingList<Measurement> measurements)
    {
        // A fresh table on each call, so measurements from an earlier call are not kept.
        _measurementsPageGridData = new DataTable();
        // Rows.Add fills columns by position, so the six values added per row below must keep this
        // count and order.
        for (int i = 0; i < 6; i++)
        {
            _measurementsPageGridData.Columns.Add();
        }
        foreach (Measurement measurement in measurements)
        {
            _measurementsPageGridData.Rows.Add(measurement.GetFriendlyMeasurementName, measurement.Channel.Name, measurement.Result,
                measurement.StatisticsMin, measurement.StatisticsMax, measurement.StatisticsAverage);
        }
    }

    /// <summary>
    /// The report on one page: logo and time stamp, the view (with its digital sibling below it),
    /// the ruler readout, notes, measurements, customer details and the footer.
    /// </summary>
    public void PrintPage(PrintPageEventArgs e, int pageIndex, PrinterSettings printerSettings)
    {
        _printerSettings = printerSettings;
        _isColor = e.PageSettings.Color;
        Graphics graphics = e.Graphics;
        Font font = System.Windows.Forms.Control.DefaultFont;
        float lineHeight = font.GetHeight(graphics);
        RectangleF area = e.MarginBounds;
        float y = area.Top;

        Size legendSize = GetLegendSize();
        if (legendSize.Height > 0)
        {
            graphics.DrawImage(PrinterPreferences.GetCompanyLogo(), area.Left, y, legendSize.Width, legendSize.Height);
        }
        graphics.DrawString(_timeStamp.ToString(CultureInfo.CurrentCulture), font, Brushes.Black, area.Right - graphics.MeasureString(_timeStamp.ToString(CultureInfo.CurrentCulture), font).Width, y);
        // The header band is as tall as the logo, or one text line when that is taller; a 40-high
        // logo with 14-high lines moves y down 40.
        y += Math.Max(legendSize.Height, lineHeight);

        FooterBlock = new TextBlock();
        FooterBlock.SetText(BuildFooterText());
        // The footer takes the last text line of the margin area, and every block above is bounded
        // by it.
        float footerTop = area.Bottom - lineHeight;

        // Half the space between header and footer goes to the graph; with y at 140 and footerTop
        // at 1040 the image is 450 high.
        int graphHeight = (int)((footerTop - y) / 2);
        ImageRenderer renderer = new ImageRenderer();
        _pagePrinterGraph.Export(renderer);
        RectangleF cursorReadout;
        Bitmap image = renderer.RenderWithOptions((int)area.Width, graphHeight, true, null, out cursorReadout, true, true, true);
        if (image != null)
        {
            graphics.DrawImage(image, area.Left, y, image.Width, image.Height);
            // y only advances when rendering returned an image, so a missing image leaves no gap.
            y += image.Height;
        }

        if (_markers != null && _markers.IsActive())
        {
            graphics.DrawString(_markers.GetDeltaLabel(), font, Brushes.Black, area.Left, y);
            y += lineHeight;
        }
        if (!string.IsNullOrEmpty(_notes))
        {
            SizeF notesSize = graphics.MeasureString(_notes, font, (int)area.Width);
            graphics.DrawString(_notes, font, Brushes.Black, new RectangleF(area.Left, y, area.Width, notesSize.Height));
            y += notesSize.Height;
        }
        if (_measurementsPageGridData != null)
        {
            _tableOneDataSource = new PrintableLayer(_measurementsPageGridData, font);
            // Each table gets the room left above the footer and returns the height it used, which
            // moves y on.
            y += _tableOneDataSource.Draw(graphics, new RectangleF(area.Left, y, area.Width, footerTop - y), false);
        }
        if (_customerDetails != null && _customerDetails.Columns.Count > 0)
        {
            _tableTwoDataSource = new PrintableLayer(_customerDetails, font);
            y += _tableTwoDataSource.Draw(graphics, new RectangleF(area.Left, y, area.Width, footerTop - y), true);
        }

        graphics.DrawString(BuildFooterText(), font, Brushes.Black, area.Left, footerTop);
        // Printing always ends after this page, whatever pageIndex is.
        e.HasMorePages = false;
    }
}
