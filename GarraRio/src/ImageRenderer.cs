/*
 * Renders graph views into bitmaps. The analog view is drawn when m_store reports it visible, and
 * the digital view of its MSO store is added when requested and visible. When both exist they are
 * stacked vertically on a blank canvas of the requested size. The stores and layers must be set
 * through the setters before rendering, and no bitmap is returned without a primary layer or with
 * a zero width or height. The private Dispose method does not free resources; it restores the
 * channel settings of both stores after a render.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

partial class ImageRenderer
{
    private GraphView mb_logViewerFactory;
    private GraphView mb_oscilloscopeViewFactory;
    private string m_ImageType;

    #region Public methods

    public Image RenderToImage(ImageFormat format)
    {
        // Renders at 800 by 600, encodes to the requested format in memory and decodes it back.
        // The stream is left open because Image.FromStream needs it for the image's lifetime.
        Stream outStream = new MemoryStream();
        m_ImageType = "";
        GetImage().Save(outStream, format);
        return Image.FromStream(outStream);
    }

    public Bitmap RenderWithOptions(int width, int height, bool includeHistory, IEnumerable<Annotation> legends, out RectangleF cursorReadoutArea, bool captureCursorReadouts, bool allMsos, bool captureLogViewer)
    {
        // Parameters are reordered for the internal call, which takes allMsos third and
        // includeHistory fourth.
        return GetImageInternal(width, height, allMsos, includeHistory, legends, out cursorReadoutArea, captureCursorReadouts, captureLogViewer);
    }

    public Bitmap RenderSquare(int size)
    {
        RectangleF cursorReadouts;
        // Square image with history, all MSOs, cursor readouts and the log viewer, and no legends.
        return RenderWithOptions(size, size, true, null, out cursorReadouts, true, true, true);
    }

    #endregion //Public methods

    internal void SetStore(GraphView2 value)
    {
        m_store = value;
    }

    public void SetPrimaryLayer(GraphView value)
    {
        mb_logViewerFactory = value;
    }

    internal void SetSecondaryStore(GraphView2 value)
    {
        m_secondaryStore = value;
    }

    public void SetSecondaryLayer(GraphView value)
    {
        mb_oscilloscopeViewFactory = value;
    }


    #region Private methods

    /// <summary>
    /// Gets a thumbnail of the scope.
    /// </summary>
    private Image GetImage()
    {
        RectangleF cursorReadout;
        return GetImageInternal(800, 600, false, true, null, out cursorReadout, true, true);
    }

    private Bitmap GetImageInternal(int width, int height, bool allMsos, bool includeHistory, IEnumerable<Annotation> legends, out RectangleF cursorReadout, bool captureCursorReadout, bool captureLogViewer)
    {
        // Stays empty unless the analog render sets the readout area.
        cursorReadout = RectangleF.Empty;

        if (mb_logViewerFactory == null || width == 0 || height == 0)
        {
            return null;
        }

        Bitmap bitmapHistory = null;
        Bitmap bitmapLogs = null;

        if (m_store.IsAnalogVisible())
        {
            bitmapLogs = GetImageLogViewer(width, height, allMsos, includeHistory, legends, out cursorReadout, captureCursorReadout, captureLogViewer);
        }

        // The combined path runs only when the log viewer is requested and the MSO store exists
        // and shows digital data; otherwise only the analog bitmap is returned.
        if (captureLogViewer && m_store.MSOStore != null && m_store.MSOStore.IsDigitalVisible())
        {
            RectangleF cursorReadoutScope2;
            if (m_store.MSOStore.IsDigitalVisible())
            {
                bitmapHistory = GetImageOscilloscopeView(width, height, allMsos, includeHistory, legends, out cursorReadoutScope2, captureCursorReadout);
                Dispose();
            }
            // A blank width-by-height bitmap is round-tripped through PNG to serve as the canvas.
            // The analog image goes at the top and the digital one directly below it, at the
            // analog image's height, clipped to the canvas.
            MemoryStream stream2 = new MemoryStream();
            Bitmap image = new Bitmap(width, height);
            image.Save(stream2, ImageFormat.Png);

            Image combiningImage = Image.FromStream(stream2);
            Image bitmapLogsImage = null;

            if (bitmapLogs != null)
            {
                bitmapLogsImage = bitmapLogs;
            }

            Image bitmapHistogramImage = null;

            if (bitmapHistory != null)
            {
                bitmapHistogramImage = bitmapHistory;
            }
            if (bitmapLogsImage != null && bitmapHistogramImage != null)
            {
                using (Graphics g = Graphics.FromImage(combiningImage))
                {
                    g.DrawImage(bitmapLogsImage, 0, 0);
                    g.DrawImage(bitmapHistogramImage, 0, bitmapLogsImage.Height);
                }
            }
            else
            {
                // With only one image, that image replaces the canvas; with neither, the blank
                // canvas is returned. The result is always a new Bitmap copy.
                if (bitmapLogs != null)
                {
                    combiningImage = bitmapLogsImage;
                }
                else if (bitmapHistory != null)
                {
                    combiningImage = bitmapHistogramImage;
                }
            }
            return new Bitmap(combiningImage);
        }

        // Channel settings are restored before the analog bitmap is returned, and that bitmap is
        // null when the analog view was not visible.
        Dispose();
        return bitmapLogs;
    }

    private void Dispose()
    {
        // Each store is restored only when it is non-null.
        if (m_store != null)
        {
            m_store.GetChannelSettings().Restore();
        }
        if (m_secondaryStore != null)
        {
            m_secondaryStore.GetChannelSettings().Restore();
        }
    }


    #endregion
}
