/*
 * Draws a sprite at a fixed offset from the requested location and saves no background, so Erase
 * has nothing to restore.
 */
using System;
using System.Drawing;

public sealed class PositionedSprite : ISprite, IDisposable {
    private readonly SpriteBase impl;
    private readonly Size offset;
    private Point screenLocation;
    private Point spriteLocation;

    public PositionedSprite(Size offset, SpriteBase impl) {
        this.impl = impl;
        this.offset = offset;
    }

    public void Draw(Point location) {
        // Example: location (100, 50) with offset (4, 2) draws at (104, 52), while Location still
        // reports (100, 50).
        spriteLocation = location + offset;

        screenLocation = location;
        impl.DrawSprite(spriteLocation);
    }

    public void Erase() {
    }

    public Point Location {
        get { return screenLocation; }
    }

    public void Dispose() {
        // There is no guard here, so each call passes on to impl.Dispose.
        if (impl != null) {
            impl.Dispose();
        }
    }
}
