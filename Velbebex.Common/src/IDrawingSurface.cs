/*
 * Shapes drawn by DrawLine, DrawLines, DrawPolygon, DrawPoint and FillRectangle take no pen or
 * brush argument, while the ellipse calls pass theirs explicitly. Clip, transform, render flags
 * and region bitmaps are held by the surface.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Drawing calls with the pen and brush selected beforehand by SetPen/SetBrush and cleared after.
/// </summary>
public interface IDrawingSurface
{
    void SetPen(Pen2 pen);
    void SetBrush(Brush2 brush);
    void ClearPen();
    void ClearBrush();
    void DrawLine(PointF p1, PointF p2);
    void DrawLineInclusiveVertical(PointF p1, PointF p2);
    void DrawLines(PointF[] points);
    void DrawPolygon(PointF[] points);
    void DrawEllipse(Pen2 pen, PointF point, SizeF size);
    void DrawPoint(PointF point);
    void FillEllipse(Pen2 pen, Brush2 brush, PointF point, SizeF size);
    void FillRectangle(Point location, Size size);
    SizeF MeasureString(string text, Font font);
    Graphics Graphics { get; }
    void SetClip(Rectangle clipRectangle);
    Rectangle GetClip();
    void ClearClip();
    RenderFlags Flags { get; set; }
    /// <summary>
    /// This is the GDI+ Matrix from Drawing2D, not GdiNative.Matrix.
    /// </summary>
    Matrix Transform { get; set; }
    void DrawFocusRectangle(Rectangle rectangle);
    Bitmap GetBitmap(Rectangle region);
    void SetBitmap(Bitmap bitmap, Rectangle region);
}
