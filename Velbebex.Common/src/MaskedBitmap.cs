/*
 * Draws a bitmap with one colour made transparent using the two-pass GDI mask technique. The
 * constructor copies the bitmap into an offscreen device context and builds a ColourMask from it.
 * InitializeMask then alters the offscreen copy in place. Draw ANDs the mask onto the destination
 * and then ORs the offscreen copy over it.
 */
using System;
using System.Drawing;

public class MaskedBitmap : IDisposable {
    /// <summary>
    /// Standard GDI raster-operation codes: SRCAND and SRCPAINT.
    /// </summary>
    private const int SrcAnd = 0x008800C6;
    private const int SrcPaint = 0x00EE0086;

    private readonly DeviceContextHolder off; //offscreen
    private readonly ColourMask mask;
    private bool disposed;
    private Size dimensions;

    public MaskedBitmap(IntPtr compatibleDc, System.Drawing.Bitmap gdiPlusBitmap, Color maskColour) {
        dimensions = gdiPlusBitmap.Size;
        off = new DeviceContextHolder(compatibleDc, dimensions, 1);
        off.DrawBitmap(gdiPlusBitmap, maskColour);
        // The mask must be taken from off after the bitmap is drawn and before InitializeMask
        // changes off; this order is required.
        mask = new ColourMask(off, maskColour, dimensions);
        mask.InitializeMask(off, dimensions);
    }

    public void Dispose() {
        if (disposed) {
            return;
        }

        off.Dispose();
        mask.Dispose();
        disposed = true;
    }

    public void Draw(IntPtr hdc, Point location) {
        // Black text and a white background on the destination set how GDI converts the mask's
        // pixels during the AND pass.
        GdiNative.SetTextColor(hdc, 0);
        GdiNative.SetBkColor(hdc, 0x00FFFFFF);
        GdiNative.BitBlt(hdc, location.X, location.Y, dimensions.Width, dimensions.Height,
                         mask.GetHandle(), 0, 0, SrcAnd);
        // The OR pass adds the offscreen colours on top of the area the AND pass has just cleared.
        GdiNative.BitBlt(hdc, location.X, location.Y, dimensions.Width, dimensions.Height,
                         off.GetDeviceContext(), 0, 0, SrcPaint);
    }

    public void Draw(IntPtr hdc, Point location, Size size) {
        GdiNative.SetTextColor(hdc, 0);
        GdiNative.SetBkColor(hdc, 0x00FFFFFF);
        // Same two passes as the other overload, stretched from the bitmap's own size to size.
        GdiNative.StretchBlt(hdc, location.X, location.Y, size.Width, size.Height,
                             mask.GetHandle(), 0, 0, dimensions.Width, dimensions.Height, SrcAnd);
        GdiNative.StretchBlt(hdc, location.X, location.Y, size.Width, size.Height,
                             off.GetDeviceContext(), 0, 0, dimensions.Width, dimensions.Height, SrcPaint);
    }
}
