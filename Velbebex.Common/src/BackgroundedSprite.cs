/*
 * Draws a sprite at a fixed offset from the requested location and saves the background it covers
 * first. This lets Erase put that background back. It owns both the drawing implementation and the
 * background saver, and disposes them once.
 */
using System;
using System.Drawing;

internal class BackgroundedSprite : ISprite, IDisposable {
    private readonly BackgroundSaver backingStore;
    private readonly SpriteBase impl;
    private Point lastLocation;
    private Point lastSpriteLocation;
    private readonly Size size, offset;
    private bool drawn;
    private bool disposed;

    public BackgroundedSprite(Size offset, Size size, SpriteBase impl, BackgroundSaver backgroundSaver) {
        this.impl = impl;
        this.offset = offset;
        this.size = size;
        backingStore = backgroundSaver;
    }

    public void Draw(Point location) {
        // The save and the draw both use the offset position, so the saved area lines up with the
        // painted one.
        lastSpriteLocation = location + offset;
        lastLocation = location;
        backingStore.SaveBackground(lastSpriteLocation, size);
        impl.DrawSprite(lastSpriteLocation);
        drawn = true;
    }

    public void Erase() {
        // Only the first Erase after a Draw restores; a repeated Erase does nothing.
        if (drawn) {
            backingStore.RestoreBackground();
            drawn = false;
        }
    }

    public Point Location {
        get { return lastLocation; }
    }

    public void Dispose() {
        if (disposed) {
            return;
        }

        if (impl != null) {
            impl.Dispose();
        }

        if (backingStore != null) {
            backingStore.Dispose();
        }

        disposed = true;
    }

    /// <summary>
    /// Relative to the sprite's location, not absolute: offset (4, 2) and size 10x8 give (4, 2, 10,
    /// 8) wherever the sprite was drawn.
    /// </summary>
    public Rectangle Bounds() {
        return new Rectangle(Point.Empty + offset, size);
    }
}
