/*
 * Computes a rectangle around a line, whichever way its ends are ordered, grown by the given
 * margins.
 */
using System.Drawing;

public class LineBounds {
    public static RectangleF GetExpandedBounds(ILineBounds line, float horizontalMargin, float verticalMargin) {
        PointF start = line.GetStartPoint();
        PointF end = line.GetEndPoint();
        float left = start.X;
        float right = end.X;
        float top = start.Y;
        float bottom = end.Y;

        // Sorts the ends so left/right and top/bottom hold the smaller and larger coordinates.
        if (right < left) {
            float swap = right;
            right = left;
            left = swap;
        }

        if (bottom < top) {
            float swap = bottom;
            bottom = top;
            top = swap;
        }

        var origin = new PointF(left - horizontalMargin, top - verticalMargin);
        // Example: ends (10, 20) and (4, 5) with margins 1 and 2 give origin (3, 3) and size (10 -
        // 4 + 2 + 2, 20 - 5 + 4 + 2) = (10, 21).
        var extent = new SizeF(
            right - left + 2 * horizontalMargin + 2,
            bottom - top + 2 * verticalMargin + 2);
        return new RectangleF(origin, extent);
    }
}
