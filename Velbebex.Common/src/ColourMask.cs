/*
 * Builds the mask half of a GDI transparent blit. The constructor copies a source device context
 * into a new one after setting the source's background colour to the mask colour. InitializeMask
 * then ANDs that mask back into an offscreen context, and it has to be called after construction.
 * Any failing GDI call throws.
 */
using System;
using System.Drawing;

internal class ColourMask : IDisposable {
    /// <summary>
    /// Standard GDI raster-operation codes: SRCCOPY and SRCAND.
    /// </summary>
    private const int SrcCopy = 0x00CC0020;
    private const int SrcAnd = 0x008800C6;

    private readonly DeviceContextHolder baseContext;
    private bool disposed;

    public ColourMask(DeviceContextHolder colourSource, Color maskColour, Size size) {
        baseContext = new DeviceContextHolder(colourSource.GetDeviceContext(), size, 0);
        int bltFrom = GdiNative.SetBkColor(colourSource.GetDeviceContext(), GdiNative.ColorToRgb(maskColour));
        // SetBkColor returns CLR_INVALID, which is -1 as an int, on failure; that is mapped to 0
        // so it throws.
        bltColour(bltFrom == -1 ? 0 : 1);
        bool success = GdiNative.BitBlt(baseContext.GetDeviceContext(), 0, 0, size.Width, size.Height,
                                        colourSource.GetDeviceContext(), 0, 0, SrcCopy);
        bltSuccess(success);
    }

    public void InitializeMask(DeviceContextHolder off, Size size) {
        // Background black and text white are the colours GDI uses when converting a monochrome
        // source into a colour destination during the AND blit below.
        int bltTo = GdiNative.SetBkColor(off.GetDeviceContext(), 0);
        bltColour(bltTo == -1 ? 0 : 1);
        GdiNative.SetTextColor(off.GetDeviceContext(), GdiNative.ColorToRgb(Color.White));
        bool success = GdiNative.BitBlt(off.GetDeviceContext(), 0, 0, size.Width, size.Height,
                                        baseContext.GetDeviceContext(), 0, 0, SrcAnd);
        bltSuccess(success);
    }

    /// <summary>
    /// The handle belongs to baseContext and is valid only until Dispose.
    /// </summary>
    public IntPtr GetHandle() {
        return baseContext.GetDeviceContext();
    }

    public void Dispose() {
        if (disposed) {
            return;
        }

        baseContext.Dispose();
        disposed = true;
    }

    /// <summary>
    /// Throws a plain Exception when given 0; every nonzero value passes.
    /// </summary>
    private static void bltColour(int iResult) {
        if (iResult == 0) {
            throw new Exception("Gdi error ");
        }
    }

    private static void bltSuccess(bool result) {
        bltColour(result ? 1 : 0);
    }
}
