/*
 * Drawing surface over a GDI+ Graphics that draws with the pen and brush most recently passed in
 * through SetPenGdiPlus and SetBrushGdiPlus. The Clear methods only drop those references and do
 * not dispose them. The GDI-handle setters throw, so only pens and brushes that export GDI+
 * objects, such as DashedPen and OwnedBrush, work here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal partial class GdiPlusContext : IDrawingSurface, IPenBrushTarget {
    private readonly System.Drawing.Graphics backBuffer;
    private Pen originalPen;
    private Brush originalBrush;
    private RenderFlags flags;

    public GdiPlusContext(System.Drawing.Graphics g) {
        this.backBuffer = g;
    }

    public void SetPen(Pen2 pen) {
        pen.ExportTo(this);
    }

    public void SetBrush(Brush2 brush) {
        brush.ExportTo(this);
    }

    public void SetClip(Rectangle clipRectangle) {
        backBuffer.SetClip(clipRectangle);
    }

    public void ClearPen() {
        // Drops the reference only; the pen stays owned by whoever created it.
        originalPen = null;
    }

    public void ClearBrush() {
        originalBrush = null;
    }
    
    public Rectangle GetClip() {
        return Rectangle.Round(backBuffer.Clip.GetBounds(backBuffer));
    }

    public void ClearClip() {
        backBuffer.ResetClip();
    }

    public void DrawLine(PointF p1, PointF p2) {
        // Only the Y coordinates are checked for NaN; such a line is skipped silently.
        if (float.IsNaN(p1.Y) || float.IsNaN(p2.Y)) {
            return;
        }

        backBuffer.DrawLine(originalPen, p1, p2);
    }

    public void DrawLineInclusiveVertical(PointF p1, PointF p2) {
        // Draws a filled rectangle one pixel wider and taller than the span between the points,
        // anchored at p1. Example: (5, 2) to (5, 4) fills x 5, y 2, size 1x3.
        float width = Math.Abs(p1.X - p2.X) + 1;
        float height = Math.Abs(p1.Y - p2.Y) + 1;
        
        // height is NaN when either Y is NaN.
        if (float.IsNaN(height)) {
            return;
        }
        backBuffer.FillRectangle(
                brush: new SolidBrush(originalPen.Color),
                x: p1.X, y: p1.Y, width: width, height: height);
    }

    public void DrawLines(PointF[] points) {
        // Draws segment by segment and skips any segment with a NaN end, leaving a gap. Points A,
        // NaN, B, C draw only B-C; fewer than two points draw nothing.
        for (int index = 0; index < points.Length - 1; index++) {
            if (float.IsNaN(points[index].X) || float.IsNaN(points[index + 1].X) || float.IsNaN(points[index].Y) ||
                float.IsNaN(points[index + 1].Y)) {
                continue;
            }
            backBuffer.DrawLine(
                pen: originalPen,
                pt1: points[index],
                pt2: points[index+1]);
        }
    }

    public void DrawPoint(PointF point) {
        backBuffer.FillRectangle(
            brush: new SolidBrush(originalPen.Color),
            x: point.X, y: point.Y, width: Math.Max(originalPen.Width, 1), height: 1);
    }

    public void FillRectangle(Point location, Size size) {
        backBuffer.FillRectangle(
                brush: originalBrush,
                rect: new Rectangle(location, size));
    }

    public System.Drawing.Graphics Graphics {
        get { return backBuffer; }
    }

    public RenderFlags Flags {
        get { return flags; }
        set { flags = value; }
    }

    public System.Drawing.Drawing2D.Matrix Transform {
        // GDI+ returns a copy of the transform, so changing the returned Matrix does not affect
        // drawing until it is assigned back.
        get { return backBuffer.Transform;}
        set { backBuffer.Transform = value;}
    }

    public void DrawFocusRectangle(Rectangle rectangle) {
        ControlPaint.DrawFocusRectangle(
            graphics: backBuffer,
            rectangle: rectangle);
    }

    public SizeF MeasureString(string text, System.Drawing.Font font) {
        return Graphics.MeasureString(text, font);
    }

    public void SetPenGdiPlus(System.Drawing.Pen pen) {
        originalPen = pen;
    }

    public void SetPenGdi(IntPtr pen) {
        throw new ArgumentException();
    }

    public void SetBrushGdiPlus(Brush brush) {
        originalBrush = brush;
    }

    public void SetBrushGdi(IntPtr brush) {
        throw new ArgumentException();
    }

    public void SetBitmap(System.Drawing.Bitmap value, Rectangle region) {
        backBuffer.DrawImage(value, region);
    }

    public System.Drawing.Bitmap GetBitmap(Rectangle region) {
        // Creates a bitmap of the region's size with the Graphics' resolution; no pixels are
        // copied into it.
        return new System.Drawing.Bitmap(region.Width, region.Height, Graphics);
    }

    public void DrawPolygon(PointF[] points) {
        // The fill comes first so the outline is drawn on top of it.
        backBuffer.FillPolygon(originalBrush, points);
        backBuffer.DrawPolygon(originalPen, points);
    }

    public void FillEllipse(Pen2 pen, Brush2 brush, PointF point, SizeF size) {
        // size is a radius pair. Example: centre (10, 10), size (3, 2) gives box x 7, y 8, width
        // 6, height 4.
        backBuffer.FillEllipse(
            brush: originalBrush,
            x: point.X - size.Width, y: point.Y - size.Height,
            width: 2 * size.Width, height: 2 * size.Height);
        backBuffer.DrawEllipse(
            pen: originalPen,
            x: point.X - size.Width, y: point.Y - size.Height,
            width: 2 * size.Width, height: 2 * size.Height);
    }

    public void DrawEllipse(Pen2 pen, PointF point, SizeF size) {
        backBuffer.DrawEllipse(
            pen: originalPen,
            x: point.X - size.Width, y: point.Y - size.Height,
            width: 2 * size.Width, height: 2 * size.Height);
    }
}
