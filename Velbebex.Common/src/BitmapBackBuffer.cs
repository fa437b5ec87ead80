/*
 * Back buffer backed by an in-memory GDI+ bitmap, with its drawing Graphics created from that
 * bitmap. Because it lists IBackBuffer again, interface calls to DispatchTo and GetGraphics reach
 * the `new` members here rather than the base ones.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

public class BitmapBackBuffer : BackBuffer2, IBlittableBuffer, IDisposable, IBackBuffer {
    private readonly Bitmap gdiBitmap;
    private bool disposed;

    /// <summary>
    /// Makes a 32-bit premultiplied-ARGB bitmap of the given size and paints it white.
    /// </summary>
    public static BitmapBackBuffer Create(Size backgroundSize) {
        var bitmap = new System.Drawing.Bitmap(backgroundSize.Width, backgroundSize.Height, PixelFormat.Format32bppPArgb);
        var backBuffer = new BitmapBackBuffer(bitmap);

        ((BackBuffer2)backBuffer).GetGraphics().FillRectangle(
            brush: Brushes.White,
            rect: new Rectangle(new System.Drawing.Point(0, 0), backgroundSize));
        return backBuffer;
    }

    private BitmapBackBuffer(Bitmap bitmap) : base(System.Drawing.Graphics.FromImage(bitmap)) {
        gdiBitmap = bitmap;
    }

    public override Size Size {
        get { return gdiBitmap.Size; }
    }

    public void BlitTo(System.Drawing.Graphics g, System.Drawing.Point location) {
        g.DrawImageUnscaled(gdiBitmap, location);
    }

    /// <summary>
    /// Passes this as BitmapBackBuffer, so the visitor's BitmapBackBuffer overload is chosen.
    /// </summary>
    public new void DispatchTo(IBufferVisitor dispatchClient) {
        dispatchClient.OperateOn(this);
    }

    public bool IsDisposed {
        get { return disposed; }
    }

    public new Image GetGraphics() {
        return gdiBitmap;
    }

    public void Dispose() {
        if (disposed) {
            return;
        }

        // The Graphics is disposed before the bitmap it draws into.
        graphics.Dispose();
        gdiBitmap.Dispose();
        disposed = true;
    }
}
