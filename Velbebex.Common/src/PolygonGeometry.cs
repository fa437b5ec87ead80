/*
 * Provides planar tests on Polyline vertices treated as closed polygons: point containment by
 * crossing parity, segment intersection, segment-versus-polygon overlap, and nearest vertex or
 * edge point. Distances are squared, and X differences are multiplied by an xScale factor so X and
 * Y can use different units. Mask's hit tests pass their margin or ppum values as that factor.
 */
using System.Drawing;
using System;
// ReSharper disable CompareOfFloatsByEqualityOperator

public static class PolygonGeometry 
{
    /// <summary>
    /// Even-odd rule: each edge, including the closing edge from the last vertex to the first,
    /// toggles inside when it crosses the point's vertical ray. Fewer than three vertices never
    /// contain anything.
    /// </summary>
    public static bool ContainsPoint(PointF point, Polyline polygon)
    {
        if (polygon.Count < 3)
        {
            return false;
        }

        var inside = false;
        var previous = polygon[polygon.Count - 1];
        foreach (var current in polygon)
        {
            inside = inside ^ EdgeCrossesRay(current, previous, point);
            previous = current;
        }
        return inside;
    }

    public static bool SegmentsIntersect(PointF start1, PointF end1, PointF start2, PointF end2)
    {
        // Solves for both segment parameters with cross products and no division; s/r and t/r must
        // both lie in 0..1.
        float dx1 = end1.X - start1.X;
        float dy1 = end1.Y - start1.Y;
        float dx2 = end2.X - start2.X;
        float dy2 = end2.Y - start2.Y;
        float dx3 = start1.X - start2.X;
        float dy3 = start1.Y - start2.Y;
        float s = dx2 * dy3 - dy2 * dx3;
        float r = dy2 * dx1 - dx2 * dy1;
        // Parallel segments report an intersection only when they are collinear (s == 0).
        if (r == 0f) {
            return s == 0f;
        }

        float t = dx1 * dy3 - dy1 * dx3;
        // Flipping all three signs makes r positive so the range checks can use 0..r. Example:
        // (0,0)-(2,2) against (0,2)-(2,0) gives r -8, s -4 and t -4, flipped to 8, 4 and 4, so
        // they meet halfway.
        if (r < 0f)
        {
            r = -r;
            s = -s;
            t = -t;
        }
        return s >= 0f && s <= r && t >= 0f && t <= r;
    }

    public static bool SegmentCrossesPolygon(PointF start, PointF end, Polyline polygon)
    {
        if(polygon.Count<3)
        {
            return false;
        }
        // Returns true if the segment hits any edge or either endpoint is inside. The endpoint
        // parity is complete only when the loop finishes, which happens only when no edge
        // intersects.
        var startInside = false;
        var endInside = false;
        var previous = polygon[polygon.Count - 1];
        foreach(var current in polygon)
        {
            startInside = startInside ^ EdgeCrossesRay(current, previous, start);
            endInside = endInside ^ EdgeCrossesRay(current, previous, end);

            if(SegmentsIntersect(current, previous, start, end))
            {
                return true;
            }

            previous = current;
        }
        return startInside || endInside;
    }

    private static bool EdgeCrossesRay(PointF first, PointF second, PointF point)
    {
        // Half-open straddle test: it continues only when the point's X lies in (min, max] of the
        // edge's X. This counts a ray through a shared vertex once and never counts vertical
        // edges.
        if (first.X < point.X != point.X <= second.X)
        {
            return false;
        }

        PointF left;
        PointF right;
        if (first.X > second.X)
        {
            left = second;
            right = first;
        }
        else
        {
            left = first;
            right = second;
        }

        // Compares the point's height with the edge's height at the same X, cross-multiplied to
        // avoid division. The result is true when the point lies below the edge, so the ray runs
        // toward larger Y.
        var pointSide = (point.Y - left.Y) * (right.X - left.X);
        var edgeSide = (right.Y - left.Y) * (point.X - left.X);
        // Infinite coordinates can turn a product into infinity times zero, which is NaN. A zero
        // factor then wins; otherwise the product's sign is rebuilt as an infinity.
        if (float.IsNaN(edgeSide))
        {
            if (right.Y == left.Y || point.X == left.X)
            {
                edgeSide = 0;
            }
            else
            {
                var edgeSign = Math.Sign(right.Y - left.Y);
                var pointSign = Math.Sign(point.X - left.X);
                edgeSide = edgeSign * pointSign > 0 ? float.PositiveInfinity : float.NegativeInfinity;
            }
        }
        if (float.IsNaN(pointSide))
        {
            if (right.X == left.X || point.Y == left.Y)
            {
                pointSide = 0;
            }
            else
            {
                var pointSign = Math.Sign(point.Y - left.Y);
                var edgeSign = Math.Sign(right.X - left.X);
                pointSide = pointSign * edgeSign > 0 ? float.PositiveInfinity : float.NegativeInfinity;
            }
        }

        return pointSide < edgeSide;
    }

    public static int NearestVertex(PointF point, Polyline polygon, out double distance, double xScale)
    {
        // Returns -1 and an infinite distance for an empty polygon. On ties the lower index wins,
        // because only a strictly smaller distance replaces the current one.
        distance = double.PositiveInfinity;
        var nearest = -1;
        for (var i = 0; i < polygon.Count; i++)
        {
            var vertex = polygon[i];
            var candidate = DistanceSquared(vertex, point, xScale);

            if (!(candidate < distance))
                continue;

            distance = candidate;
            nearest = i;
        }

        return nearest;
    }

    private static double DistanceSquared(PointF first, PointF second, double xScale)
    {
        // Example: points 2 apart in X and 1 apart in Y with xScale 3 give 6² + 1² = 37.
        double dx = (first.X - second.X) * xScale;
        double dy = first.Y - second.Y;
        return dx * dx + dy * dy;
    }

    public static PointF? NearestEdgePoint(PointF point, Polyline polygon, out int vertexIndex, double xScale, out double distance)
    {
        // Considers each edge from the previous vertex to vertex i, wrapping from the last vertex,
        // and reports i as vertexIndex. Only perpendicular feet that lie on an edge count, so a
        // point beyond the ends of every edge yields null.
        distance = double.PositiveInfinity;
        vertexIndex = -1;
        PointF? nearest = null;

        var previous = polygon[polygon.Count-1];
        for (var i = 0; i < polygon.Count; ++i)
        {
            var current = polygon[i];
            var factor = ProjectionFactor(point, previous, current, xScale);

            if (factor >= 0 && factor <= 1)
            {
                // The factor is computed in scaled space but applies unchanged to the unscaled
                // coordinates, since scaling X is linear.
                var projected = new PointF((float)(previous.X + factor * (current.X - previous.X)),
                                           (float)(previous.Y + factor * (current.Y - previous.Y)));

                var candidate = DistanceSquared(point, projected, xScale);
                if (candidate < distance)
                {
                    distance = candidate;
                    nearest = projected;
                    vertexIndex = i;
                }
            }

            previous = current;
        }
        return nearest;
    }

    public static double ProjectionFactor(PointF point, PointF start, PointF end, double xScale)
    {
        // Returns the position of the point's perpendicular foot along start→end as a fraction, or
        // -1 for a zero-length segment so callers reject it. Example: start (0,0), end (4,0),
        // point (1,3) and xScale 1 give 4/16 = 0.25.
        var segmentX = (end.X - start.X) * xScale;
        double segmentY = end.Y - start.Y;
        var lengthSquared = segmentX * segmentX + segmentY * segmentY;
        if (lengthSquared == 0)
            return -1;

        var pointX = (point.X - start.X) * xScale;
        double pointY = point.Y - start.Y;

        var dot = segmentX * pointX + pointY * segmentY;
        var factor = dot / lengthSquared;

        return factor;
    }
}
