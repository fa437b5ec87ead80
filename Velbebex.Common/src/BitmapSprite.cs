/*
 * Sprite that copies a GDI+ bitmap, unscaled, onto a BackBuffer2 at a given location.
 */
using System.Drawing;

internal class BitmapSprite : SpriteBase {
    private readonly System.Drawing.Bitmap bitmap;
    private readonly BackBuffer2 displayBuffer;

    //use to blit bitmap to back buffer
    public BitmapSprite(System.Drawing.Bitmap bitmap, BackBuffer2 displayBuffer) {
        this.bitmap = bitmap;
        this.displayBuffer = displayBuffer;
    }

    public override void DrawSprite(Point location) {
        var backgroundArea = new Rectangle(System.Drawing.Point.Empty, displayBuffer.Size);
        var spriteArea = new Rectangle(location, bitmap.Size);
        // Skips drawing when the sprite lies wholly outside the buffer; partial overlap is still
        // drawn.
        if (backgroundArea.IntersectsWith(spriteArea)) {
            // displayBuffer is typed BackBuffer2, so this gets the Graphics even for a
            // BitmapBackBuffer.
            displayBuffer.GetGraphics().DrawImageUnscaled(bitmap, location);
        }
    }
}
