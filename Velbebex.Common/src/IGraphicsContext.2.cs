using System;
using System.Drawing;
using System.Drawing.Drawing2D;


/// <summary>
/// All graphic operations which may be invoked by internal clients. 
/// </summary>
public interface IGraphicsContext : IDisposable
{
	/// <summary>
	/// The context is IDisposable. Dispose it when drawing is finished.
	/// </summary>
	void DrawLine(Pen2 pen, PointF p1, PointF p2);

       /// <summary>
       /// Adds the neighbour-points as segments and additionally draws a vertical line into one of the end points
       /// </summary>
       void DrawLineInclusiveVertical(Pen2 pen, PointF p1, PointF p2);
	void DrawLines(Pen2 pen, PointF[] points);

	void DrawPolygon(Pen2 pen, Brush2 brush, PointF[] points);

	void FillEllipse(Pen2 pen, Brush2 brush, PointF point, SizeF size);

	void DrawLinesBetweenPointPairs(Pen2 pen, PointF[] points);
	void FillRectangle(Brush2 brush, Point location, Size size);
	SizeF MeasureString(string text, Font font);
	/// <summary>
	/// Takes a System.Drawing Brush, unlike the Brush2 used by the other fill calls.
	/// </summary>
	void DrawString(string text, Font font, Brush brush, PointF location);
	void SetClip(Rectangle clipRectangle);
	Rectangle GetClip();
	void ClearClip();

	 Matrix Transform{get;set;}

	void DrawFocusRectangle(Rectangle rectangle);

	/// <summary>
	/// Returns a drawing helper object that draws vertical lines in a GDI optimized way. 
	/// </summary>
	PenScope CreateVerticalLineDraw(Pen2 pen);

	void SetBitmap(Bitmap bitmap, Rectangle region);
	Bitmap GetBitmap(Rectangle region);
	void DrawEllipse(Pen2 pen, PointF point, SizeF size);
	void DrawPoint(Pen2 pen, PointF point);
}
