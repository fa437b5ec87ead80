/*
 * Sprite that draws a MaskedBitmap unscaled into a GDI back buffer's device context at the given
 * location.
 */
using System.Drawing;

internal class MaskedSprite : SpriteBase {
    private readonly BackBuffer backBuffer;
    private readonly MaskedBitmap bitmap;

    //use to blit bitmap to back buffer
    public MaskedSprite(BackBuffer displayBuffer, MaskedBitmap bitmap) {
        this.backBuffer = displayBuffer;
        this.bitmap = bitmap;
    }

    public override void DrawSprite(Point location) {
        bitmap.Draw(backBuffer.GetDeviceContext(), location);
    }
}
