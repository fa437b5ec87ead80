/*
 * Saves and restores a rectangle of a GDI back buffer by blitting it to and from a hold bitmap
 * selected into a private memory context. The base SaveBackground sizes the hold bitmap, DoSave
 * copies the back buffer region into it at the origin, and RestoreBackground copies it back to the
 * saved location.
 */
using System;
using System.Drawing;

public sealed class GdiBackgroundSaver : BackgroundSaver
{
    /// <summary>
    /// Raster operation code for a straight source copy (SRCCOPY) in BitBlt.
    /// </summary>
    private const int SrcCopy = 0x00CC0020;

    private readonly BackBuffer backBuffer;
    private readonly IntPtr holdDeviceContext;
    private IntPtr holdBitmap;

    public GdiBackgroundSaver(BackBuffer backBuffer)
    {
        this.backBuffer = backBuffer;
        holdDeviceContext = GdiNative.CreateCompatibleDC(backBuffer.GetDeviceContext());
    }

    public override void RestoreBackground()
    {
        // Uses holdSize and holdLocation from the last SaveBackground, so it only puts back real
        // pixels after at least one save.
        GdiNative.BitBlt(backBuffer.GetDeviceContext(), holdLocation.X, holdLocation.Y, holdSize.Width, holdSize.Height, holdDeviceContext, 0, 0, SrcCopy);
    }

    public override void Dispose()
    {
        if (disposed)
        {
            return;
        }

        GdiDispose(true);
        disposed = true;
        GC.SuppressFinalize(this);
    }

    private void GdiDispose(bool disposing)
    {
        GdiNative.ReleaseHandle(holdDeviceContext);
        ReleaseHoldBuffer();
    }

    protected override bool DoDoesHoldBufferExist()
    {
        // holdBitmap stays zero until the first regeneration and is zeroed again by
        // ReleaseHoldBuffer, so the next save allocates a new bitmap.
        return holdBitmap != IntPtr.Zero;
    }

    protected override void DoSave(Point location)
    {
        Point translatedPoint = new Point(0, 0);
        GdiNative.BitBlt(holdDeviceContext, translatedPoint.X, translatedPoint.Y, holdSize.Width, holdSize.Height, backBuffer.GetDeviceContext(), location.X, location.Y, SrcCopy);
    }

    protected override void DoRegenerateHoldBuffer(Size size)
    {
        // The new bitmap is selected first, so the old one is no longer selected in the hold
        // context when it is released.
        IntPtr oldBitmap = holdBitmap;

        holdBitmap = GdiNative.CreateCompatibleBitmap(backBuffer.GetDeviceContext(), size.Width, size.Height);
        GdiNative.SelectObject(holdDeviceContext, holdBitmap);
        GdiNative.ReleaseHandle(oldBitmap);
    }

    private void ReleaseHoldBuffer()
    {
        GdiNative.ReleaseHandle(holdBitmap);
        holdBitmap = IntPtr.Zero;
    }

    ~GdiBackgroundSaver()
    {
        GdiDispose(false);
    }
}
