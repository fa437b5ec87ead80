/// <summary>
/// Pairs a sprite bitmap with a MaskedBitmap built for one transparent colour. GetDeviceContext
/// returns null until Initialize has run. Initialize stores the bitmap and builds the mask using an
/// HDC borrowed from the given Graphics.
/// </summary>
public class SpriteBitmapSet : System.IDisposable
{
    public System.Drawing.Bitmap Bitmap;

    private MaskedBitmap maskedBitmap;

    private bool disposed;

    public void Initialize(System.Drawing.Bitmap bitmap, System.Drawing.Color transparentColour, System.Drawing.Graphics graphics)
    {
        Bitmap = bitmap;
        this.CreateMaskedBitmap(transparentColour, graphics);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public MaskedBitmap GetDeviceContext()
    {
        return maskedBitmap;
    }

    private void CreateMaskedBitmap(System.Drawing.Color transparentColour, System.Drawing.Graphics graphics)
    {
        nint hdc = graphics.GetHdc();
        try
        {
            maskedBitmap = new MaskedBitmap(hdc, Bitmap, transparentColour);
        }
        finally
        {
            // The finally block returns the HDC even if the MaskedBitmap constructor throws, and
            // the Graphics can't draw while it is held.
            graphics.ReleaseHdc(hdc);
        }
    }

    public void Dispose()
    {
        Dispose(true);
        System.GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposed)
        {
            return;
        }
        // Only an explicit Dispose frees the mask and the bitmap, so the set owns the bitmap it
        // was given.
        if (disposing)
        {
            if (maskedBitmap != null)
            {
                maskedBitmap.Dispose();
            }
            if (Bitmap != null)
            {
                Bitmap.Dispose();
            }
        }
        disposed = true;
    }
}
