/*
 * Draws a filled, outlined diamond marker in colours from a ColourConfig, using one of three
 * presets built by the static factory methods. Draw saves the Graphics state and shifts the point
 * by the preset offset. It then goes through the brush-and-pen overload to the routine that
 * translates, scales and paints the polygon, and finally restores the state. A separate routine
 * draws a triangle for a given trigger edge, and CacheId builds keys from the type's full name.
 */
using System;

class TriangleMarker2
{
    /// <summary>
    /// Private, so instances come only from the factories; Scale starts at 1 and the factory fills
    /// in the sizes.
    /// </summary>
    private TriangleMarker2(ColourConfig coloursConfig)
    {
        ColoursConfig = coloursConfig;
        Scale = 1f;
    }

    /// <summary>
    /// Draws the marker's diamond in the trigger colours, centred on the point.
    /// </summary>
    internal void Draw(System.Drawing.Graphics graphics, System.Drawing.PointF point)
    {
        // Saving and restoring around the call undoes the translate and scale the drawing routine
        // applies, so later drawing on the same Graphics is not shifted.
        System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
        DrawSignalCursor(graphics, System.Drawing.Point.Round(point + szImageOffset), null);
        graphics.Restore(state);
    }

    public static TriangleMarker2 CreateDefault(ColourConfig coloursConfig)
    {
        TriangleMarker2 trace = new TriangleMarker2(coloursConfig);
        trace.fPenWidth = 1.0f;
        trace.iTimeSize = 11;
        trace.iVoltSize = 11;
        trace.iImageSize = 5;
        trace.iImageStyle = 0;
        // The offset is minus iImageSize because the diamond spans 0 to 2×iImageSize. With size 5,
        // a point at (100, 50) becomes (95, 45) and the diamond covers 95–105 by 45–55, centred on
        // the point.
        trace.szImageOffset = new System.Drawing.SizeF(-5,-5);

        return trace;
    }

    /// <summary>
    /// Same geometry as CreateSelected (size 7, offset −7, thinner pen); the two differ only in
    /// which preview flag is set.
    /// </summary>
    public static TriangleMarker2 CreateHighlighted(ColourConfig coloursConfig)
    {
        TriangleMarker2 trace = new TriangleMarker2(coloursConfig);
        trace.fPenWidth = 0.5f;
        trace.iTimeSize = 16;
        trace.iVoltSize = 16;
        trace.iImageSize = 7;
        trace.iImageStyle = 1;
        trace.szImageOffset = new System.Drawing.SizeF(-7, -7);
        trace.UseForLevelPreview = true;

        return trace;
    }

    public static TriangleMarker2 CreateSelected(ColourConfig coloursConfig)
    {
        TriangleMarker2 trace = new TriangleMarker2(coloursConfig);
        trace.fPenWidth = 0.5f;
        trace.iTimeSize = 16;
        trace.iVoltSize = 16;
        trace.iImageSize = 7;
        trace.iImageStyle = 1;
        trace.szImageOffset = new System.Drawing.SizeF(-7, -7);
        trace.UseForDecodePreview = true;

        return trace;
    }

    private float fPenWidth;
    private float iTimeSize;
    private float iVoltSize;
    private int iImageSize;
    private int iImageStyle;
    private System.Drawing.SizeF szImageOffset;
    private System.Drawing.Graphics gDraw;
    private float Scale;
    private bool UseForDecodePreview;
    private bool UseForLevelPreview;
    private readonly ColourConfig ColoursConfig;
    private TriggerEdge trigType;

    private string CacheId(float scale)
    {
        // For a scale of 2 this yields the type's full name followed by "live2".
        return CacheId("live" + scale);
    }

    private void DrawSignalCursor(System.Drawing.Graphics gDraw, System.Drawing.Point ptPoint, object cfgData)
    {
        using (System.Drawing.Brush solidBrush = new System.Drawing.SolidBrush(ColoursConfig.ThumbnailFillColour))
        {
            using (System.Drawing.Pen Pen = new System.Drawing.Pen(ColoursConfig.ThumbnailStrokeColour, fPenWidth))
            {
                DrawSignalCursor(solidBrush, gDraw, Pen, Scale, ptPoint);
            }
        }
    }

    private string CacheId(string name)
    {
        return GetType().FullName + name;
    }

    private void DrawSignalCursor(System.Drawing.Brush Brush, System.Drawing.Graphics gDraw, System.Drawing.Pen Pen, float Scale, System.Drawing.Point ptPoint)
    {
        // An OverflowException thrown while transforming or painting is caught here and does not
        // reach the caller.
        try
        {
            // Vertices are the edge midpoints of a square of side 2×iImageSize, in order top,
            // right, bottom, left.
            System.Drawing.Point[] PolyPoints = new System.Drawing.Point[4] {
            new System.Drawing.Point(iImageSize, 0),
            new System.Drawing.Point(iImageSize*2, iImageSize),
            new System.Drawing.Point(iImageSize, iImageSize*2),
            new System.Drawing.Point(0, iImageSize)
            };

            gDraw.TranslateTransform(ptPoint.X, ptPoint.Y);
            gDraw.ScaleTransform(Scale, Scale);

            gDraw.FillPolygon(Brush, PolyPoints);
            gDraw.DrawPolygon(Pen, PolyPoints);
        }
        catch (System.OverflowException)
        {
        }
    }

    private void DrawTriggerCursor(System.Drawing.Brush Brush, System.Drawing.Graphics gDraw, System.Drawing.Pen StrokePen, System.Drawing.Pen FrontPen, float Scale, TriggerEdge iTrigType)
    {
        System.Drawing.Point TopLeft = new System.Drawing.Point(iImageSize, 0);
        System.Drawing.Point TopRight = new System.Drawing.Point(iImageSize * 2, iImageSize);
        System.Drawing.Point BottomLeft = new System.Drawing.Point(iImageSize, iImageSize * 2);
        System.Drawing.Point BottomRight = new System.Drawing.Point(0, iImageSize);
        System.Drawing.Point Mid = new System.Drawing.Point(iImageSize, iImageSize);
        // Offsets are in image sizes times Scale. With iImageSize 5 and Scale 1, RisingOrFalling
        // shifts left by 5, and FallingOrRising shifts up and left by 6.
        float scale = Scale * iImageSize;

        System.Drawing.Point[] PolyPoints = null;

        System.Drawing.PointF offset = System.Drawing.PointF.Empty;

        // Each case picks two adjacent diamond vertices and the centre, giving a triangle that
        // covers one quarter of the diamond.
        switch (iTrigType)
        {
            case TriggerEdge.Rising:
                PolyPoints = new System.Drawing.Point[] { BottomRight, TopLeft, Mid };
                break;
            case TriggerEdge.RisingOrFalling:
                PolyPoints = new System.Drawing.Point[] { TopLeft, TopRight, Mid };
                offset.X = -scale;
                break;
            case TriggerEdge.Falling:
                PolyPoints = new System.Drawing.Point[] { BottomLeft, BottomRight, Mid };
                offset.Y = -scale;
                break;
            case TriggerEdge.FallingOrRising:
                PolyPoints = new System.Drawing.Point[] { TopRight, BottomLeft, Mid };
                offset.X = -scale - 1;
                offset.Y = -scale - 1;
                break;
        }

        gDraw.TranslateTransform(offset.X, offset.Y);
        gDraw.ScaleTransform(Scale, Scale);
        gDraw.FillPolygon(Brush, PolyPoints);
        gDraw.DrawPolygon(FrontPen, PolyPoints);
        // After the triangle is filled and outlined with FrontPen, its first edge, between the two
        // diamond vertices, is drawn again with StrokePen.
        gDraw.DrawLine(StrokePen, PolyPoints[0], PolyPoints[1]);
    }
}
