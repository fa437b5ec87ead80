/*
 * Draws a drawable at a point after saving the background under its bounds, and puts that
 * background back on Erase; it owns both and disposes them once.
 */
using System;
using System.Drawing;

public class SpriteDrawer : ISprite, IDisposable
{
    private readonly IDrawable drawable;
    private readonly BackgroundSaver backgroundSaver;
    private Point location;
    private bool drawn;
    private bool disposed;

    public SpriteDrawer(IDrawable spriteCollection, BackgroundSaver backgroundSaver)
    {
        this.drawable = spriteCollection;
        this.backgroundSaver = backgroundSaver;
    }

    public void Draw(Point location)
    {
        drawable.Reset(location);
        this.location = location;

        Rectangle area = drawable.Bounds;
        // Bounds are relative to location, so location (100,50) with bounds at (-5,-5) sized 10x10
        // saves 10x10 at (95,45); saving comes before drawing so the copy holds no sprite pixels.
        backgroundSaver.SaveBackground(new Point(location.X + area.Left, location.Y + area.Top), area.Size);

        drawable.Draw(location);
        drawn = true;
    }

    public void Erase()
    {
        if (drawn)
        {
            backgroundSaver.RestoreBackground();
            drawn = false;
        }
    }

    public Point Location
    {
        get
        {
            return location;
        }
    }

    public void Dispose()
    {
        if (disposed)
        {
            return;
        }

        backgroundSaver.Dispose();
        drawable.Dispose();
        disposed = true;
    }
}
