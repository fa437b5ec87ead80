/*
 * Base for sprite renderers: Dispose skips Dispose(true) once isDisposed is set, which only the
 * base Dispose(bool) does, so overrides must call it.
 */
using System;
using System.Drawing;

public abstract class SpriteBase : IDisposable
{
    protected bool isDisposed;

    public abstract void DrawSprite(Point location);

    public void Dispose()
    {
        if (isDisposed)
        {
            return;
        }

        Dispose(true);
    }

    protected virtual void Dispose(bool disposing)
    {
        isDisposed = true;
    }

    public virtual RectangleF GetArea()
    {
        return RectangleF.Empty;
    }
}
