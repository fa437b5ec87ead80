/*
 * Builds a line sprite suited to each kind of back buffer by double dispatch. CreateSprite asks
 * the buffer to dispatch back to the OperateOn overload for its own type, that overload stores the
 * sprite, and CreateSprite returns it. SetLineMetrics must come before CreateSprite, because the
 * metrics object is passed into the sprite when it is built.
 */
using System.Drawing;

public sealed class LineSpriteFactory : ISpriteFactory, IBufferVisitor {
    /// <summary>
    /// Last sprite built; OperateOn sets it and CreateSprite returns it.
    /// </summary>
    private ISprite sprite;
    private ILineBounds lineMetrics;
    private float lineWidth;
    private readonly Color lineColour;

    public LineSpriteFactory(float lineWidth, Color lineColour) {
        this.lineWidth = lineWidth;
        this.lineColour = lineColour;
    }

    public void SetLineMetrics(ILineBounds lineMetrics) {
        this.lineMetrics = lineMetrics;
    }

    public ISprite CreateSprite(IBackBuffer backBuffer) {
        backBuffer.DispatchTo(this);
        return sprite;
    }

    public void OperateOn(BackBuffer2 context) {
        var line = new LineSprite(new DashedPen(lineColour, LineStyle.Solid, lineWidth), context, lineMetrics);
        // A plain BackBuffer2 gets a PositionedSprite, whose Erase restores nothing.
        sprite = new PositionedSprite(Size.Empty, line);
    }

    public void OperateOn(BackBuffer backBuffer) {
        // A GDI buffer uses a GDI pen and a GDI background saver, so Erase can restore the pixels
        // under the line.
        var line = new LineSprite(new GdiPen(lineColour, LineStyle.Solid, lineWidth), backBuffer, lineMetrics);
        var backgroundSaver = new GdiBackgroundSaver(backBuffer);
        sprite = new SpriteWithBackground(line, backgroundSaver);
    }

    public void OperateOn(BitmapBackBuffer backBuffer) {
        // The bitmap buffer uses a GDI+ pen, because its drawing context is GDI+.
        var line = new LineSprite(new DashedPen(lineColour, LineStyle.Solid, lineWidth), backBuffer, lineMetrics);
        var backgroundSaver = new BitmapBackgroundSaver(backBuffer);
        sprite = new SpriteWithBackground(line, backgroundSaver);
    }
}
