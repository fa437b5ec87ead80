/*
 * Drawing surface over a raw GDI device context. Lines, polygons, ellipses and fills go through
 * native GDI calls using whatever pen and brush are selected into the DC. A GDI+ Graphics made
 * from the same handle serves text measuring, bitmap drawing and clip bounds. Pens and brushes
 * arrive only as GDI handles through the Set*Gdi methods; the GDI+ setters throw.
 */
using System;
using System.Drawing;

internal partial class GdiContext : IDisposable, IDrawingSurface, IPenBrushTarget {
    /// <summary>
    /// Standard GDI raster-operation codes: PATCOPY and SRCCOPY.
    /// </summary>
    private const uint PatCopy = 0x00F00021;
    private const int SrcCopy = 0x00CC0020;

    private readonly IntPtr dc;
    private readonly System.Drawing.Graphics graphics;
    /// <summary>
    /// Whatever object was selected into the DC just before the latest SetPenGdi; ClearPen
    /// reselects it.
    /// </summary>
    private IntPtr originalPen;
    private IntPtr originalBrush;
    private RenderFlags flags;

    public GdiContext(IntPtr dc, IntPtr bitmap) {
        this.dc = dc;
        graphics = System.Drawing.Graphics.FromHdc(this.dc);
    }

    /// <summary>
    /// Only the Graphics is disposed; the device context is left to whoever supplied it.
    /// </summary>
    public void Dispose() {
        if (graphics != null) {
            graphics.Dispose();
        }
    }

    public void SetPen(Pen2 pen) {
        pen.ExportTo(this);
    }

    public void SetBrush(Brush2 brush) {
        brush.ExportTo(this);
    }

    public Rectangle GetClip() {
        // A GDI region is filled by GetClipRgn, copied into a managed region, then read back for its bounds.
        using (var region = new Region()) {
            IntPtr hrgn = GdiNative.CreateRectRgn(0, 0, 0, 0);
            // GetClipRgn returns 1 when the DC has a clip region and 0 when it has none.
            bool hasClip = GdiNative.GetClipRgn(dc, hrgn) == 1;
            // FromHrgn copies the region, so the GDI handle can be deleted straight away.
            using (var clip = Region.FromHrgn(hrgn)) {
                GdiNative.DeleteObject(hrgn);
                if (hasClip) {
                    region.Intersect(clip);
                }
                return Rectangle.Round(region.GetBounds(graphics));
            }
        }
    }

    public void SetClip(Rectangle clipRectangle) {
        IntPtr rgn = GdiNative.CreateRectRgn(
            clipRectangle.Left,
            clipRectangle.Top,
            clipRectangle.Right,
            clipRectangle.Bottom);
        // SelectClipRgn keeps its own copy, so the region handle is deleted right after.
        GdiNative.SelectClipRgn(dc, rgn);
        GdiNative.DeleteObject(rgn);
    }

    public void ClearPen() {
        // After two SetPenGdi calls this reselects the first pen, since originalPen is overwritten
        // each time.
        GdiNative.SelectObject(dc, originalPen);
    }

    public void ClearBrush() {
        GdiNative.SelectObject(dc, originalBrush);
    }

    public void ClearClip() {
        GdiNative.SelectClipRgn(dc, IntPtr.Zero);
    }

    /// <summary>
    /// Coordinates are rounded to whole pixels, and GDI's LineTo leaves out the end pixel.
    /// </summary>
    public void DrawLine(PointF p1, PointF p2) {
        Point point1 = Point.Round(p1);
        Point point2 = Point.Round(p2);
        DrawLine(point1, point2);
    }

    private void DrawLine(Point point1, Point point2) {
        GdiNative.move_to(dc, point1.X, point1.Y, IntPtr.Zero);
        GdiNative.line_to(dc, point2.X, point2.Y);
    }

    public void DrawLineInclusiveVertical(PointF p1, PointF p2) {
        Point point1;
        Point point2;
        // Orders the ends so point1 is the upper one; only then does the +1 below extend the lower
        // end.
        if (p2.Y >= p1.Y) {
            point1 = Point.Round(p1);
            point2 = Point.Round(p2);
        } else {
            point1 = Point.Round(p2);
            point2 = Point.Round(p1);
        }

        // Example: (5, 2) to (5, 4) is drawn to (5, 5), so rows 2, 3 and 4 are painted despite
        // LineTo leaving out its end.
        point2.Y += 1;

        DrawLine(point1, point2);
    }

    public void DrawLines(PointF[] points) {
        var polyLinePoints = new GdiNative.Coords[points.Length];

        for (int i = 0; i < points.Length; i++) {
            polyLinePoints[i] = GdiNative.Coords.Create(Point.Round(points[i]));
        }

        // Polyline draws with the selected pen and does not close the shape.
        GdiNative.Polyline(dc, polyLinePoints, points.Length);
    }

    public void DrawPolygon(PointF[] points) {
        var polygonPoints = new GdiNative.Coords[points.Length];

        for (int i = 0; i < points.Length; i++) {
            polygonPoints[i] = GdiNative.Coords.Create(Point.Round(points[i]));
        }

        // Polygon closes the shape, outlines it with the selected pen and fills it with the
        // selected brush.
        GdiNative.Polygon(dc, polygonPoints, points.Length);
    }

    /// <summary>
    /// size is a half-width and half-height. Example: centre (10, 10), size (3, 2) gives box (7,
    /// 8)-(13, 12); casts truncate toward zero.
    /// </summary>
    public void FillEllipse(Pen2 pen, Brush2 brush, PointF point, SizeF size) {
        GdiNative.Ellipse(
            dc,
            (int)(point.X - size.Width),
            (int)(point.Y - size.Height),
            (int)(point.X + size.Width),
            (int)(point.Y + size.Height));
    }

    /// <summary>
    /// Uses the same bounding box as FillEllipse and the DC's current pen.
    /// </summary>
    public void DrawEllipse(Pen2 pen, PointF point, SizeF size) {
        GdiNative.Ellipse(
            dc,
            (int)(point.X - size.Width),
            (int)(point.Y - size.Height),
            (int)(point.X + size.Width),
            (int)(point.Y + size.Height));
    }

    public void DrawPoint(PointF point) {
        Point point1 = Point.Round(point);
        // A one-pixel step down, with LineTo leaving out its end, paints just the rounded point.
        var point2 = new Point(point1.X, point1.Y + 1);

        DrawLine(point1, point2);
    }

    public void FillRectangle(Point location, Size size) {
        // PATCOPY paints the rectangle with the currently selected brush; the pen is not used.
        GdiNative.PatBlt(dc, location.X, location.Y,
                         size.Width, size.Height, PatCopy);
    }

    public System.Drawing.Graphics Graphics {
        get { return graphics; }
    }

    public RenderFlags Flags {
        get { return flags; }
        set { SetFlags(value); }
    }

    public System.Drawing.Drawing2D.Matrix Transform {
        get {
            var transform = new GdiNative.Matrix();
            // Reads the DC's world transform into a native struct, then converts it to a GDI+
            // Matrix.
            GdiNative.GetWorldTransform(dc, ref transform);
            return transform.ConvertToGdiPlusMatrix();
        }
        set {
            // A null value leaves the DC's transform unchanged.
            if (value == null) {
                return;
            }

            var adaptor = new GdiNative.Matrix(value);
            GdiNative.SetWorldTransform(dc, ref adaptor);
        }
    }

    public void DrawFocusRectangle(Rectangle rectangle) {
        var focusRect = new GdiNative.FocusRect(rectangle.Location, rectangle.Size);
        // DrawFocusRect draws by XOR, so drawing the same rectangle twice removes it.
        GdiNative.DrawFocusRect(dc, ref focusRect);
    }

    public SizeF MeasureString(string text, Font font) {
        try {
            return Graphics.MeasureString(text, font);
        } catch (ArgumentException) {
            return SizeF.Empty;
        }
    }

    public void SetPenGdiPlus(System.Drawing.Pen pen) {
        throw new ArgumentException();
    }

    public void SetPenGdi(IntPtr pen) {
        // SelectObject returns the previously selected object, which is kept for ClearPen.
        originalPen = GdiNative.SelectObject(dc, pen);
    }

    public void SetBrushGdiPlus(Brush brush) {
        throw new ArgumentException();
    }

    public void SetBrushGdi(IntPtr brush) {
        originalBrush = GdiNative.SelectObject(dc, brush);
    }

    private void SetFlags(RenderFlags value) {
        flags = value;
    }

    public void SetBitmap(System.Drawing.Bitmap value, Rectangle region) {
        graphics.DrawImage(value, region);
    }

    public System.Drawing.Bitmap GetBitmap(Rectangle region) {
        int width = region.Width;
        int height = region.Height;
        // The bitmap takes its resolution from graphics.
        var bmp = new System.Drawing.Bitmap(width, height, graphics);

        System.Drawing.Graphics tempGraphics = System.Drawing.Graphics.FromImage(bmp);
        // BitBlt needs a GDI handle for the new bitmap; ReleaseHdc must run before the bitmap is
        // used through GDI+.
        IntPtr hdc = tempGraphics.GetHdc();
        GdiNative.BitBlt(hdc, 0, 0, width, height, dc, region.Left, region.Top, SrcCopy);
        tempGraphics.ReleaseHdc(hdc);
        return bmp;
    }
}
