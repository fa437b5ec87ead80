/*
 * Owns a memory device context with its own bitmap selected into it, so GDI+ drawing through that
 * context lands in the bitmap. Both handles are released by Dispose, or by the finalizer if
 * Dispose never ran.
 */
using System;
using System.Drawing;

internal class DeviceContextHolder : IDisposable
{
    private IntPtr deviceContext = IntPtr.Zero;
    private IntPtr bitmapHandle = IntPtr.Zero;
    private bool disposed;

    /// <summary>
    /// colour 0 gives a monochrome bitmap, any other value one compatible with compatibleDc.
    /// </summary>
    public DeviceContextHolder(IntPtr compatibleDc, Size size, int colour)
    {
        deviceContext = GdiNative.CreateCompatibleDC(compatibleDc);
        bitmapHandle = colour == 0
            ? GdiNative.CreateBitmap(size.Width, size.Height, 1, 1, IntPtr.Zero)
            : GdiNative.CreateCompatibleBitmap(compatibleDc, size.Width, size.Height);
        GdiNative.SelectObject(deviceContext, bitmapHandle);
    }

    public void DrawBitmap(Bitmap bitmap, Color colour)
    {
        using (Graphics g = Graphics.FromHdc(deviceContext))
        {
            // Clears to colour before drawing, so transparent pixels of the bitmap show that
            // colour; if Clear throws, only the bitmap's own size at the origin is filled.
            GraphicsExtensions.ClearGraphics(g, colour, bitmap.Size);
            g.DrawImageUnscaled(bitmap, 0, 0);
        }
    }
    
    public IntPtr GetDeviceContext()
    {
        return deviceContext;
    }

    public void Dispose()
    {
        Release();
        GC.SuppressFinalize(this);
    }

    private void Release()
    {
        // The flag stops a second Release call from releasing the handles again.
        if (disposed)
        {
            return;
        }

        GdiNative.ReleaseHandle(deviceContext);
        GdiNative.ReleaseHandle(bitmapHandle);
        disposed = true;
    }

    ~DeviceContextHolder()
    {
        Release();
    }
}
