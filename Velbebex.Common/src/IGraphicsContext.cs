/*
 * Declares the drawing operations sprites use, with the pen or brush passed on each call instead
 * of held as state, plus clipping, render flags, transform and copying a bitmap into or out of a
 * region.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Velbebex.Common;

public interface IGraphicsContext : IDisposable
{
    void DrawLine(Pen2 pen, PointF p1, PointF p2);
    void DrawLineInclusiveVertical(Pen2 pen, PointF p1, PointF p2);
    void DrawLines(Pen2 pen, PointF[] points);
    void DrawPolygon(Pen2 pen, Brush2 brush, PointF[] points);
    void DrawEllipse(Pen2 pen, PointF point, SizeF size);
    void DrawPoint(Pen2 pen, PointF point);
    void FillEllipse(Pen2 pen, Brush2 brush, PointF point, SizeF size);
    /// <summary>
    /// Points are taken in pairs, each pair one separate segment, so the array length is expected
    /// to be even.
    /// </summary>
    void DrawLinesBetweenPointPairs(Pen2 pen, PointF[] points);
    void FillRectangle(Brush2 brush, Point location, Size size);
    SizeF MeasureString(string text, Font font);
    void DrawString(string text, Font font, Brush brush, PointF location);
    void SetClip(Rectangle clipRectangle);
    Rectangle GetClip();
    void ClearClip();
    RenderFlags Flags { get; set; }
    Matrix Transform { get; set; }
    void DrawFocusRectangle(Rectangle rectangle);
    PenScope CreateVerticalLineDraw(Pen2 pen);
    Bitmap GetBitmap(Rectangle region);
    void SetBitmap(Bitmap bitmap, Rectangle region);
}
