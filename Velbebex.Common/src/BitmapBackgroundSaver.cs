/// <summary>
/// Keeps a copy of one area of a back buffer in an off-screen bitmap so it can be painted back
/// later. The base class decides when the hold buffer is regenerated and when a save happens.
/// DoRegenerateHoldBuffer must run before DoSave, because DoSave draws through holdGraphics.
/// RestoreBackground then draws holdBitmap back unscaled at holdLocation.
/// </summary>
internal class BitmapBackgroundSaver : BackgroundSaver
{
    private readonly BitmapBackBuffer backBuffer;

    private System.Drawing.Bitmap holdBitmap;

    private System.Drawing.Graphics holdGraphics;

    public BitmapBackgroundSaver(BitmapBackBuffer backBuffer)
    {
        this.backBuffer = backBuffer;
    }

    public override void RestoreBackground()
    {
        ((BackBuffer2)backBuffer).GetGraphics().DrawImageUnscaled(holdBitmap, holdLocation);
    }

    public override void Dispose()
    {
        if (holdGraphics != null)
        {
            holdGraphics.Dispose();
        }
        this.DisposeHoldBitmap();
    }

    protected override bool DoDoesHoldBufferExist()
    {
        return !(holdBitmap == null);
    }

    protected override void DoRegenerateHoldBuffer(System.Drawing.Size size)
    {
        this.DisposeHoldBitmap();
        // The old bitmap is disposed just above, and the new one matches the requested size.
        holdBitmap = new System.Drawing.Bitmap(size.Width, size.Height);
        holdGraphics = System.Drawing.Graphics.FromImage(holdBitmap);
    }

    protected override void DoSave(System.Drawing.Point location)
    {
        // Copies the holdSize area at location in the back buffer to the hold bitmap's origin,
        // measured in pixels.
        holdGraphics.DrawImage(backBuffer.GetGraphics(), 0, 0, new System.Drawing.Rectangle(location, holdSize), System.Drawing.GraphicsUnit.Pixel);
    }

    private void DisposeHoldBitmap()
    {
        if (holdBitmap != null)
        {
            holdBitmap.Dispose();
            holdBitmap = null;
        }
    }
}
