/*
 * Collects one mask region's vertices in three separate lists by kind (main area, outline, hatch)
 * and can draw them into a screen rectangle. The property getters return array snapshots, so the
 * lists change only through AddVertex.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MaskRegion
{
    private readonly int number;
    private readonly List<PointF> points = new List<PointF>();
    private readonly List<PointF> outlinePoints = new List<PointF>();
    private readonly List<PointF> hatchPoints = new List<PointF>();

    public MaskRegion(int number)
    {
        this.number = number;
    }

    public int Number
    {
        get
        {
            return number;
        }
    }

    public PointF[] Points
    {
        get
        {
            return points.ToArray();
        }
    }

    public PointF[] OutlinePoints
    {
        get
        {
            return outlinePoints.ToArray();
        }
    }

    public PointF[] HatchPoints
    {
        get
        {
            return hatchPoints.ToArray();
        }
    }

    /// <summary>
    /// Vertex kind 0 is the main area, 1 the outline, 2 the hatch.
    /// </summary>
    private List<PointF> VertexList(int kind)
    {
        // Any kind other than 1 or 2 goes to the main-area list.
        return kind == 1 ? outlinePoints : kind == 2 ? hatchPoints : points;
    }

    public int GetVertexCount(int kind)
    {
        return VertexList(kind).Count;
    }

    public void AddVertex(float x, float y, int kind)
    {
        VertexList(kind).Add(new PointF(x, y));
    }

    /// <summary>
    /// Fixed model box from -1 to 2 on both axes that DrawOn maps onto the target rectangle; points
    /// outside it are clamped to its edges.
    /// </summary>
    private readonly RectangleF bounds = new RectangleF(-1, -1, 3, 3);

    /// <summary>
    /// Draws the hatch first, then fills the main area in yellow, then draws the outline on top,
    /// followed by pink reference lines at x = 0, x = 1, y = 0 and y = 1.
    /// </summary>
    public void DrawOn(Graphics g, Rectangle rect)
    {
        var gdiplusPoints = new List<PointF>();
        foreach (var i in hatchPoints)
        {
            gdiplusPoints.Add(ToScreen(i, rect));
        }
        // An empty hatch list is skipped, as is an empty outline list below.
        if (gdiplusPoints.Count > 0)
        {
            g.DrawPolygon(Pens.Black, gdiplusPoints.ToArray());
            g.FillPolygon(new HatchBrush(HatchStyle.Trellis, Color.Red), gdiplusPoints.ToArray());
            gdiplusPoints.Clear();
        }
        foreach (var i in points)
        {
            gdiplusPoints.Add(ToScreen(i, rect));
        }
        g.FillPolygon(Brushes.Yellow, gdiplusPoints.ToArray());
        gdiplusPoints.Clear();

        foreach (var i in outlinePoints)
        {
            gdiplusPoints.Add(ToScreen(i, rect));
        }
        if (gdiplusPoints.Count > 0)
        {
            g.DrawPolygon(Pens.Blue, gdiplusPoints.ToArray());
            g.FillPolygon(new HatchBrush(HatchStyle.Percent25, Color.LightSkyBlue), gdiplusPoints.ToArray());
        }
        g.DrawLine(Pens.Pink, ToScreen(new PointF(0, -1), rect), ToScreen(new PointF(0, 2), rect));
        g.DrawLine(Pens.Pink, ToScreen(new PointF(1, -1), rect), ToScreen(new PointF(1, 2), rect));
        g.DrawLine(Pens.Pink, ToScreen(new PointF(-1, 1), rect), ToScreen(new PointF(2, 1), rect));
        g.DrawLine(Pens.Pink, ToScreen(new PointF(-1, 0), rect), ToScreen(new PointF(2, 0), rect));
    }

    /// <summary>
    /// Clamps to the model box, scales linearly into rect and mirrors y so that larger values
    /// appear higher. With rect spanning 0..300 on both axes, (0.5, 2) maps to (150, 0).
    /// </summary>
    private PointF ToScreen(PointF p, Rectangle rect)
    {
        float x = Math.Min(bounds.Right, Math.Max(bounds.Left, p.X));
        float y = Math.Min(bounds.Bottom, Math.Max(bounds.Top, p.Y));
        x = rect.Left + (x - bounds.Left) * (rect.Right - rect.Left) / (bounds.Right - bounds.Left);
        y = rect.Top + (y - bounds.Top) * (rect.Bottom - rect.Top) / (bounds.Bottom - bounds.Top);
        y = rect.Top + rect.Bottom - y;
        return new PointF(x, y);
    }
}
