/*
 * Sprite whose drawing is a caller-supplied callback given the target Graphics, the location and
 * an opaque state object.
 */
using System.Drawing;

public class DelegateSprite : SpriteBase {
    private readonly System.Drawing.Graphics destination;
    private readonly object state;
    private readonly SpriteDrawCallback draw;

    public delegate void SpriteDrawCallback(System.Drawing.Graphics graphics,
                                            System.Drawing.Point location,
                                            object state);

    public DelegateSprite(SpriteDrawCallback drawMethod, System.Drawing.Graphics graphics,
                          object state) {
        draw = drawMethod;
        destination = graphics;
        this.state = state;
    }

    public override void DrawSprite(Point location) {
        // Saving and restoring in finally keeps any transform, clip or other state changes the
        // callback makes from reaching later drawing, even if it throws.
        var savedProperties = destination.Save();
        try {
            draw.Invoke(destination, location, state);
        } finally {
            destination.Restore(savedProperties);
        }
    }
}
