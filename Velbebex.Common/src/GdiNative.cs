/*
 * Declares the gdi32, user32 and kernel32 entry points and the sequential structs they marshal,
 * plus two helpers. Coords, FocusRect and Matrix keep their fields in the order of the native
 * POINT, RECT and XFORM layouts, and each is built from its System.Drawing counterpart; Matrix
 * also converts back to GDI+. Colours cross into GDI as COLORREF ints from ColorToRgb, and pen
 * styles through the PenStyleHandle conversion. Handles made by the Create* calls are freed
 * through ReleaseHandle, which asks GDI for the object type to choose between DeleteDC and
 * DeleteObject. Frequency and Time read the high-resolution performance counter.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

/// <summary>
/// The gdi32, user32 and kernel32 functions the native GDI drawing path and ElapsedTimer call.
/// Windows only; under Mono the GDI+ path (GraphicsFactory(false)) is used.
/// </summary>
internal static class GdiNative
{
    /// <summary>
    /// The GetObjectType code for a memory device context; any other code sends the handle to
    /// DeleteObject.
    /// </summary>
    private const uint ObjMemDc = 10;

    [StructLayout(LayoutKind.Sequential)]
    public struct Coords
    {
        public int X;
        public int Y;

        public static Coords Create(Point point)
        {
            return new Coords { X = point.X, Y = point.Y };
        }
    }

    /// <summary>
    /// RECT for DrawFocusRect.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FocusRect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public FocusRect(Point location, Size size)
        {
            Left = location.X;
            Top = location.Y;
            // Right and bottom are exclusive edges: location (10, 20) with size (5, 3) gives right
            // 15 and bottom 23.
            Right = location.X + size.Width;
            Bottom = location.Y + size.Height;
        }
    }

    /// <summary>
    /// XFORM, the world transform of a DC.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Matrix
    {
        public float M11;
        public float M12;
        public float M21;
        public float M22;
        public float Dx;
        public float Dy;

        public Matrix(System.Drawing.Drawing2D.Matrix matrix)
        {
            // Elements lists the six affine terms as m11, m12, m21, m22, dx, dy, which is also the
            // order of the XFORM fields.
            float[] e = matrix.Elements;
            M11 = e[0];
            M12 = e[1];
            M21 = e[2];
            M22 = e[3];
            Dx = e[4];
            Dy = e[5];
        }

        /// <summary>
        /// Returns a new GDI+ matrix built from the six fields; it is disposable, and the caller
        /// owns it.
        /// </summary>
        public System.Drawing.Drawing2D.Matrix ConvertToGdiPlusMatrix()
        {
            return new System.Drawing.Drawing2D.Matrix(M11, M12, M21, M22, Dx, Dy);
        }
    }

    /// <summary>
    /// A GDI pen style (PS_SOLID, PS_DASH, PS_DOT), which LineStyle's values match.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PenStyleHandle
    {
        /// <summary>
        /// Passed by value as CreatePen's style argument, so the struct must stay exactly one int
        /// wide.
        /// </summary>
        private int style;

        public static implicit operator PenStyleHandle(LineStyle lineStyle)
        {
            // There is no range check: any LineStyle value goes to GDI unchanged.
            return new PenStyleHandle { style = (int)lineStyle };
        }
    }

    /// <summary>
    /// COLORREF: red in the low byte, then green, then blue.
    /// </summary>
    public static int ColorToRgb(Color colour)
    {
        // Alpha is dropped; for example R 0x12, G 0x34, B 0x56 gives 0x563412.
        return colour.R | (colour.G << 8) | (colour.B << 16);
    }

    /// <summary>
    /// Deletes a memory DC with DeleteDC and any other GDI object with DeleteObject; zero is ignored.
    /// </summary>
    public static void ReleaseHandle(IntPtr handle)
    {
        if (handle == IntPtr.Zero)
        {
            return;
        }
        // A memory DC has to be freed with DeleteDC, because DeleteObject does not free device
        // contexts.
        if (GetObjectType(handle) == ObjMemDc)
        {
            DeleteDC(handle);
        }
        else
        {
            DeleteObject(handle);
        }
    }

    [DllImport("gdi32.dll")]
    public static extern bool BitBlt(IntPtr hdc, int x, int y, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, int rop);

    [DllImport("gdi32.dll")]
    public static extern bool StretchBlt(IntPtr hdc, int x, int y, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, int widthSrc, int heightSrc, int rop);

    [DllImport("gdi32.dll")]
    public static extern bool PatBlt(IntPtr hdc, int x, int y, int width, int height, uint rop);

    [DllImport("gdi32.dll")]
    public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

    [DllImport("gdi32.dll")]
    public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int width, int height);

    [DllImport("gdi32.dll")]
    public static extern IntPtr CreateBitmap(int width, int height, uint planes, uint bitsPerPixel, IntPtr bits);

    /// <summary>
    /// Returns the object of the same kind that was selected before; a GDI object should not be
    /// deleted while it is still selected into a DC.
    /// </summary>
    [DllImport("gdi32.dll")]
    public static extern IntPtr SelectObject(IntPtr hdc, IntPtr obj);

    [DllImport("gdi32.dll")]
    public static extern bool DeleteObject(IntPtr obj);

    [DllImport("gdi32.dll")]
    private static extern bool DeleteDC(IntPtr hdc);

    [DllImport("gdi32.dll")]
    private static extern uint GetObjectType(IntPtr obj);

    [DllImport("gdi32.dll")]
    public static extern IntPtr CreatePen(PenStyleHandle style, int width, int colour);

    [DllImport("gdi32.dll")]
    public static extern IntPtr CreateSolidBrush(int colour);

    [DllImport("gdi32.dll")]
    public static extern IntPtr CreateHatchBrush(int hatch, int colour);

    [DllImport("gdi32.dll")]
    public static extern int SetBkColor(IntPtr hdc, int colour);

    [DllImport("gdi32.dll")]
    public static extern int SetTextColor(IntPtr hdc, int colour);

    [DllImport("gdi32.dll")]
    public static extern IntPtr CreateRectRgn(int left, int top, int right, int bottom);

    [DllImport("gdi32.dll")]
    public static extern int SelectClipRgn(IntPtr hdc, IntPtr rgn);

    /// <summary>
    /// Copies the DC's clip region into an existing region, so rgn must already be a valid region
    /// such as one from CreateRectRgn; it returns 0 when the DC has no clip region.
    /// </summary>
    [DllImport("gdi32.dll")]
    public static extern int GetClipRgn(IntPtr hdc, IntPtr rgn);

    [DllImport("gdi32.dll")]
    public static extern bool GetWorldTransform(IntPtr hdc, ref Matrix transform);

    /// <summary>
    /// SetWorldTransform fails unless the DC is in advanced graphics mode.
    /// </summary>
    [DllImport("gdi32.dll")]
    public static extern bool SetWorldTransform(IntPtr hdc, ref Matrix transform);

    /// <summary>
    /// previous may be IntPtr.Zero when the old current position is not wanted.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "MoveToEx")]
    public static extern bool move_to(IntPtr hdc, int x, int y, IntPtr previous);

    /// <summary>
    /// LineTo draws up to the end point but leaves that last pixel undrawn.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "LineTo")]
    public static extern bool line_to(IntPtr hdc, int x, int y);

    /// <summary>
    /// count is the number of POINTs GDI reads from the array, so it must not exceed points.Length.
    /// </summary>
    [DllImport("gdi32.dll")]
    public static extern bool Polyline(IntPtr hdc, Coords[] points, int count);

    [DllImport("gdi32.dll")]
    public static extern bool Polygon(IntPtr hdc, Coords[] points, int count);

    /// <summary>
    /// Ellipse outlines with the selected pen and fills with the selected brush.
    /// </summary>
    [DllImport("gdi32.dll")]
    public static extern bool Ellipse(IntPtr hdc, int left, int top, int right, int bottom);

    /// <summary>
    /// DrawFocusRect draws with XOR, so drawing the same rectangle a second time erases it.
    /// </summary>
    [DllImport("user32.dll")]
    public static extern bool DrawFocusRect(IntPtr hdc, ref FocusRect rect);

    /// <summary>
    /// Performance counter ticks per second, which stays fixed while the system runs.
    /// </summary>
    [DllImport("kernel32.dll", EntryPoint = "QueryPerformanceFrequency")]
    public static extern bool Frequency(ref long frequency);

    /// <summary>
    /// Dividing two Time readings' difference by Frequency gives seconds; for example 3000000 ticks
    /// at 10000000 per second is 0.3 s.
    /// </summary>
    [DllImport("kernel32.dll", EntryPoint = "QueryPerformanceCounter")]
    public static extern bool Time(ref long count);
}
