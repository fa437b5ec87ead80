/*
 * Draws a MaskedBitmap into a GDI back buffer, stretched to the size held in the inherited offset.
 */
using System.Drawing;

public class SizedMaskedSprite : SizedSprite {
    private readonly BackBuffer displayBuffer;
    private readonly MaskedBitmap masker;

    public SizedMaskedSprite(BackBuffer displayBuffer, MaskedBitmap bitmap) {
        this.displayBuffer = displayBuffer;
        masker = bitmap;
    }

    public override void DrawSprite(Point location) {
        // While SetOffset has not been called, offset is Size.Empty and the bitmap is stretched to
        // zero size.
        masker.Draw(displayBuffer.GetDeviceContext(), location, offset);
    }
}
