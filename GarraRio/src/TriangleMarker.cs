/*
 * Draws a marker as a line sprite with an arrow head, choosing the head sprite and draw order from
 * the anchor's IsReversed flag. Reset takes the start x from the given location and the end x from
 * the anchor position, then resizes the line bitmap. Draw draws nothing while that span is 4
 * pixels or less.
 */
using System;
using System.Drawing;

/// <summary>
/// Marker drawn as a line with an arrow head at one end
/// </summary>
internal partial class TriangleMarker : ChartMarkerBase, IDisposable
{
    public void Reset(Point location)
    {
        startX = location.X;
        endX = anchor.Position;
        lineBitmap.Resize(new Size(LineLength - 1, 5));
    }

    public Rectangle Bounds
    {
        get
        {
            // The bounds are relative to the draw point, with a 5 pixel margin left and above; a
            // LineLength of 20 gives a 26 by 11 rectangle.
            Point origin = new Point(-5, -5);
            Size size = new Size(LineLength + 6, 11);
            return new Rectangle(origin, size);
        }
    }

    public void Draw(Point location)
    {
        if (LineLength > 4)
        {
            if (anchor.IsReversed)
            {
                DrawReversed(location);
                return;
            }

            DrawForward(location);
        }
    }

    private void DrawForward(Point location)
    {
        lineSprite.Draw(new Point(location.X, location.Y - 2));
        forwardHead.Draw(new Point(location.X - 2, location.Y - 5));
    }

    private void DrawReversed(Point location)
    {
        reverseHead.Draw(new Point(location.X - 5, location.Y - 5));
        lineSprite.Draw(new Point(location.X + 1, location.Y - 2));
    }

    private int LineLength
    {
        get { return (int)Math.Round((double)(endX - startX)); }
    }
}
