/*
 * Wraps a sprite whose drawing area comes from GetArea relative to its origin. Before each draw it
 * saves the background under that area, so Erase can put the background back. It owns both the
 * sprite and the saver.
 */
using System;
using System.Drawing;

internal class SpriteWithBackground : ISprite, IDisposable {
    private readonly BackgroundSaver backgroundSaver;
    private readonly SpriteBase impl;
    private Point screenLocation;
    private bool drawn;
    private bool disposed;

    public SpriteWithBackground(SpriteBase impl, BackgroundSaver backgroundSaver) {
        this.impl = impl;
        this.backgroundSaver = backgroundSaver;
    }

    public void Draw(Point location) {
        RectangleF drawArea = impl.GetArea();
        // Rounds the area's corner and moves it by the draw location. Example: area (-2, -3, 10x6)
        // at location (100, 50) saves a 10x6 block at (98, 47).
        var adjustedDrawArea = Point.Round(drawArea.Location);
        Point shrinkToSize;
        shrinkToSize = default(Point);
        shrinkToSize.X = location.X + adjustedDrawArea.X;
        shrinkToSize.Y = location.Y + adjustedDrawArea.Y;
        screenLocation = location;

        backgroundSaver.SaveBackground(shrinkToSize, Size.Round(drawArea.Size));
        // impl gets the unadjusted location, because it adds its own area offsets, as LineSprite
        // does with the line's end points.
        impl.DrawSprite(location);
        drawn = true;
    }

    public void Erase() {
        // Only the first Erase after a Draw restores; later calls do nothing.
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

        if (impl != null) {
            impl.Dispose();
        }

        if (backgroundSaver != null) {
            backgroundSaver.Dispose();
        }

        disposed = true;
    }
}
