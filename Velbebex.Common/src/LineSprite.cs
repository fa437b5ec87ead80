/*
 * Sprite that draws a straight line through the back buffer's graphics context, using end points
 * from an ILineBounds relative to the sprite location. It owns its pen.
 */
using System.Drawing;

internal sealed class LineSprite : SpriteBase {
    private readonly Pen2 pen;
    private readonly IGraphicsContext graphicsContext;
    private readonly ILineBounds lineMetrics;

    internal LineSprite(Pen2 pen, IBackBuffer displayBuffer, ILineBounds lineMetrics) {
        this.pen = pen;
        // The context is fetched once here, so the sprite stays tied to this buffer.
        graphicsContext = displayBuffer.GetGraphicsContext();
        this.lineMetrics = lineMetrics;
    }

    public override void DrawSprite(Point location) {
        PointF start = lineMetrics.GetStartPoint();
        PointF end = lineMetrics.GetEndPoint();
        // Both ends are moved by the draw location, so the metrics are relative to the sprite's
        // origin.
        var from = new PointF(location.X + start.X, location.Y + start.Y);
        var to = new PointF(location.X + end.X, location.Y + end.Y);
        graphicsContext.DrawLine(pen, from, to);
    }

    protected override void Dispose(bool disposing) {
        if (pen != null) {
            pen.Dispose();
        }
        base.Dispose(disposing);
    }

    public override RectangleF GetArea() {
        // The area comes from the metrics, which SpriteWithBackground uses to size the background
        // it saves.
        return lineMetrics.GetArea();
    }
}
