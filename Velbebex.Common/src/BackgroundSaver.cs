/*
 * Keeps a copy of the pixels under a sprite so they can be put back: SaveBackground reuses the
 * hold buffer unless it is missing or the size changed, and records where RestoreBackground must
 * copy it back.
 */
using System;
using System.Drawing;

public abstract class BackgroundSaver : IDisposable
{
    protected Size holdSize;
    protected Point holdLocation;
    protected bool disposed;

    public abstract void RestoreBackground();
    public abstract void Dispose();

    protected abstract bool DoDoesHoldBufferExist();

    protected abstract void DoRegenerateHoldBuffer(Size size);

    protected abstract void DoSave(Point location);

    public void SaveBackground(Point location, Size size)
    {
        if (!DoDoesHoldBufferExist() || size != holdSize)
        {
            DoRegenerateHoldBuffer(size);
            holdSize = size;
        }

        DoSave(location);
        holdLocation = location;
    }
}
