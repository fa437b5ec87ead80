/*
 * Keeps an off-screen image in a native memory device context. All drawing goes through one
 * PenDrawingWrapper, and BlitTo copies the whole buffer onto a Graphics at a given point. Each HDC
 * taken from a Graphics is released in a finally block, because that Graphics cannot be used again
 * until it is released. Dispose can be called more than once and releases the drawing context
 * before the memory DC it draws into.
 */
using System;
using System.Drawing;

/// <summary>
/// Back buffer held in a native memory DC compatible with the target Graphics, drawn through
/// GdiContext and copied out with BitBlt.
/// </summary>
public sealed class BackBuffer : IBlittableBuffer
{
    /// <summary>
    /// GDI's SRCCOPY raster operation, which copies source pixels over the destination unchanged.
    /// </summary>
    private const int SrcCopy = 0x00CC0020;

    private readonly DeviceContextHolder memory;
    private readonly PenDrawingWrapper graphicsContext;
    private readonly Size size;
    private bool disposed;

    public BackBuffer(Graphics compatibleGraphics, Size size)
    {
        this.size = size;
        IntPtr hdc = compatibleGraphics.GetHdc();
        try
        {
            memory = new DeviceContextHolder(hdc, size, 1);
        }
        finally
        {
            // Released even if creating the holder throws, so the caller's Graphics stays usable.
            compatibleGraphics.ReleaseHdc(hdc);
        }
        // No second handle is given to GdiContext here.
        graphicsContext = new PenDrawingWrapper(new GdiContext(memory.GetDeviceContext(), IntPtr.Zero));
    }

    public IntPtr GetDeviceContext()
    {
        return memory.GetDeviceContext();
    }

    public Size Size
    {
        get { return size; }
    }

    public IGraphicsContext GetGraphicsContext()
    {
        return graphicsContext;
    }

    public void DispatchTo(IBufferVisitor dispatchClient)
    {
        dispatchClient.OperateOn(this);
    }

    public void BlitTo(Graphics g, Point location)
    {
        IntPtr hdc = g.GetHdc();
        try
        {
            // Copies the full buffer, starting at its own origin, to location on the target.
            GdiNative.BitBlt(hdc, location.X, location.Y, size.Width, size.Height, memory.GetDeviceContext(), 0, 0, SrcCopy);
        }
        finally
        {
            g.ReleaseHdc(hdc);
        }
    }

    public bool IsDisposed
    {
        get { return disposed; }
    }

    public void Dispose()
    {
        if (disposed)
        {
            return;
        }
        // The drawing context goes first because it draws into the memory DC disposed next.
        graphicsContext.Dispose();
        memory.Dispose();
        disposed = true;
    }
}
