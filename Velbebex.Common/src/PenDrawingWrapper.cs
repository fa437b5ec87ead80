/*
 * Adapts an IDrawingSurface, which holds a current pen and brush as state, to IGraphicsContext,
 * which passes them on each call. Each drawing method sets what it needs on the surface, draws,
 * and clears it again in a finally block, so no pen or brush stays set after the call even when
 * drawing throws. Clip, flags, transform, text and bitmap calls pass straight through, and
 * disposing the wrapper disposes the surface.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using Velbebex.Common;

public class PenDrawingWrapper : IGraphicsContext, IDisposable
{
    private readonly IDrawingSurface surface;

    public PenDrawingWrapper(IDrawingSurface impl)
    {
        this.surface = impl;
    }

    public void DrawLine(Pen2 pen, PointF p1, PointF p2)
    {
        try
        {
            surface.SetPen(pen);
            surface.DrawLine(p1, p2);
        }
        finally
        {
            surface.ClearPen();
        }
    }

    public void DrawLineInclusiveVertical(Pen2 pen, PointF p1, PointF p2)
    {
        try
        {
            surface.SetPen(pen);
            surface.DrawLineInclusiveVertical(p1, p2);
        }
        finally
        {
            surface.ClearPen();
        }
    }

    public void DrawLines(Pen2 pen, PointF[] points)
    {
        try
        {
            surface.SetPen(pen);
            surface.DrawLines(points);
        }
        finally
        {
            surface.ClearPen();
        }
    }

    public void DrawPolygon(Pen2 pen, Brush2 brush, PointF[] points)
    {
        try
        {
            surface.SetPen(pen);
            surface.SetBrush(brush);
            surface.DrawPolygon(points);
        }
        finally
        {
            surface.ClearPen();
            surface.ClearBrush();
        }
    }

    public void DrawEllipse(Pen2 pen, PointF point, SizeF size)
    {
        try
        {
            surface.SetPen(pen);
            surface.DrawEllipse(pen, point, size);
        }
        finally
        {
            surface.ClearPen();
        }
    }

    public void DrawPoint(Pen2 pen, PointF point)
    {
        try
        {
            surface.SetPen(pen);
            surface.DrawPoint(point);
        }
        finally
        {
            surface.ClearPen();
        }
    }

    public void FillEllipse(Pen2 pen, Brush2 brush, PointF point, SizeF size)
    {
        try
        {
            surface.SetPen(pen);
            surface.SetBrush(brush);
            surface.FillEllipse(pen, brush, point, size);
        }
        finally
        {
            surface.ClearPen();
            surface.ClearBrush();
        }
    }

    public void DrawLinesBetweenPointPairs(Pen2 pen, PointF[] points)
    {
        try
        {
            surface.SetPen(pen);
            // segments holds the point count, not the segment count; stepping by two, points
            // [a,b,c,d] draw a-b and c-d, and the length must be even because points[i + 1] is
            // read for every even i.
            int segments = points.Length;
            for (int i = 0; i < segments; i += 2)
            {
                surface.DrawLine(points[i], points[i + 1]);
            }
        }
        finally
        {
            surface.ClearPen();
        }
    }

    public void FillRectangle(Brush2 brush, Point location, Size size)
    {
        try
        {
            // Only the brush is set and cleared here; no pen is involved.
            surface.SetBrush(brush);
            surface.FillRectangle(location, size);
        }
        finally
        {
            surface.ClearBrush();
        }
    }

    public SizeF MeasureString(String text, Font font)
    {
        return surface.MeasureString(text, font);
    }

    public void DrawString(String text, Font font, Brush brush, PointF location)
    {
        // Drawn directly on the surface's Graphics with a plain System.Drawing Brush, bypassing
        // the surface's pen and brush state, so callers such as MenuSpriteRenderer can pass stock
        // brushes like Brushes.White.
        surface.Graphics.DrawString(text, font, brush, location);
    }

    public void SetClip(Rectangle clipRectangle)
    {
        surface.SetClip(clipRectangle);
    }

    public Rectangle GetClip()
    {
        return surface.GetClip();
    }

    public void ClearClip()
    {
        surface.ClearClip();
    }

    public RenderFlags Flags
    {
        get
        {
            return surface.Flags;
        }

        set
        {
            surface.Flags = value;
        }
    }

    public Matrix Transform
    {
        get
        {
            return surface.Transform;
        }

        set
        {
            surface.Transform = value;
        }
    }

    public void DrawFocusRectangle(Rectangle rectangle)
    {
        surface.DrawFocusRectangle(rectangle);
    }

    public PenScope CreateVerticalLineDraw(Pen2 pen)
    {
        // Unlike the draw methods, no pen is set or cleared here; the surface and pen go to the
        // PenScope.
        return new PenScope(surface, pen);
    }

    public Bitmap GetBitmap(Rectangle region)
    {
        return surface.GetBitmap(region);
    }

    public void SetBitmap(Bitmap bitmap, Rectangle region)
    {
        surface.SetBitmap(bitmap, region);
    }

    public void Dispose()
    {
        // The wrapper takes ownership of the surface: disposing it disposes the surface when that
        // implements IDisposable, and does nothing otherwise.
        IDisposable disposable = surface as IDisposable;
        if (disposable != null)
        {
            disposable.Dispose();
        }
    }
}
