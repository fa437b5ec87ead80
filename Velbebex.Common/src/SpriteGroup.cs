/*
 * Groups several sprites with one background saver. Erase restores the saved background once after
 * drawing, and Dispose releases only the saver, not the grouped sprites.
 */
using System;
using System.Drawing;

public partial class SpriteGroup : ISprite, IDisposable {
    private readonly ISprite[] adornments;
    private readonly BackgroundSaver backgroundSaver;
    private Point screenLocation;
    private bool drawn;
    private bool disposed;

    private Size backgroundExtentsOffset;
    private Size offsetThenSize;

    public SpriteGroup(ISprite[] sprites, BackgroundSaver backgroundSaver,
                       Size offset) {
        adornments = sprites;
        this.backgroundSaver = backgroundSaver;
        backgroundExtentsOffset = offset;
        // Twice the offset: (3, 4) gives (6, 8).
        offsetThenSize = offset + offset;
    }

    public void SetUpdateHandler(SpriteUpdateHandler func) {
        formatHandler = func;
    }

    public void Erase() {
        // Restores only while drawn is set and then clears it, so a second Erase does nothing.
        if (drawn) {
            backgroundSaver.RestoreBackground();
            drawn = false;
        }
    }

    public Point Location {
        get { return screenLocation; }
    }

    public void Dispose() {
        if (disposed) {
            return;
        }

        // The sprites in adornments are not disposed here.
        backgroundSaver.Dispose();
        disposed = true;
    }
}
