/*
 * Loads images embedded in this assembly as manifest resources and paints them onto a Graphics
 * surface for skinned controls. The LoadSkinnedImage overloads all lead to the four-argument one,
 * which defaults the folder to "Skinned.Resources" and turns transparency on.
 * GetPushButtonStateIndex gives the frame that DrawImageFrame cuts from a vertical strip of
 * equal-height frames. DrawNineSliceImage stretches a bordered image to any size and keeps its
 * corners unscaled.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms.VisualStyles;
using System.Windows.Forms;

public static class SkinnedControlPainter
{
    public static Image LoadSkinnedImage(string name)
    {
        return LoadSkinnedImage(name, "Skinned.Resources");
    }
    public static Image LoadSkinnedImage(string name, bool makeTransparent)
    {
        return LoadSkinnedImage(name, "Skinned.Resources", makeTransparent);
    }
    public static Image LoadSkinnedImage(string name, string folder)
    {
        return LoadSkinnedImage(name, folder, true);
    }
    public static Image LoadSkinnedImage(string name, string folder, bool makeTransparent)
    {
        // The resource name is the folder and name joined with dots under the assembly prefix. For
        // example, folder "Skinned.Resources" and name "x.png" give
        // "Velbebex.Common.Controls.Skinned.Resources.x.png".
        Stream stream = typeof(SkinnedControlPainter).Assembly.GetManifestResourceStream("Velbebex.Common.Controls." + folder + "." + name);
        // A name that matches no embedded resource yields null here, so callers of every overload
        // must handle a null image.
        if (stream == null)
        {
            return null;
        }
        Image image = Image.FromStream(stream);
        // Only Bitmap images get the transparency step; any other Image kind is returned
        // unchanged.
        if (image is Bitmap)
        {
            if (makeTransparent)
            {
                ((Bitmap)image).MakeTransparent();
            }
        }
        return image;
    }

    public static int GetPushButtonStateIndex(PushButtonState state)
    {
        PushButtonState value = state;
        // The frame order in a strip is Normal 0, Hot 1, Pressed 2, Disabled 3, Default 4. Any
        // other value falls back to the Normal frame.
        switch (value)
        {
            case PushButtonState.Default:
                return 4;
            case PushButtonState.Normal:
                return 0;
            case PushButtonState.Disabled:
                return 3;
            case PushButtonState.Hot:
                return 1;
            case PushButtonState.Pressed:
                return 2;
            default:
                return 0;
        }
    }
    public static void DrawImageFrame(Graphics graphics, Rectangle bounds, Image image, int frameIndex, int frameCount)
    {
        // Frames are stacked top to bottom with equal heights, found by integer division. An image
        // 100 px high with 5 frames gives 20 px frames, and frame 2 starts at y 40. A frameCount
        // of 0 throws DivideByZeroException.
        int frameHeight = image.Height / frameCount;
        int frameTop = frameIndex * frameHeight;
        // The frame is centred in bounds at its natural size and never scaled. With bounds 30 wide
        // and an image 20 wide, the offset is 5. If bounds are smaller than the frame, the offset
        // is negative and the frame spills past bounds.
        int offsetX = (bounds.Width - image.Width) / 2;
        int offsetY = (bounds.Height - frameHeight) / 2;
        Rectangle destRect = new Rectangle(offsetX + bounds.X, offsetY + bounds.Y, image.Width, frameHeight);
        Rectangle srcRect = new Rectangle(0, frameTop, image.Width, frameHeight);
        graphics.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
    }
    /// <summary>
    /// The four margins are border widths in pixels and apply to both rectangles. Corners are
    /// copied unscaled and edges stretch along one axis. A margin of 0 skips the corners and edge
    /// on that side.
    /// </summary>
    public static void DrawNineSliceImage(Graphics graphics, Rectangle destBounds, Rectangle sourceBounds, Image image, int left, int top, int right, int bottom)
    {
        Rectangle dest, source;
        if (left > 0 && top > 0)
        {
            dest = new Rectangle(destBounds.Left, destBounds.Top, left, top);
            source = new Rectangle(sourceBounds.Left, sourceBounds.Top, left, top);
            graphics.DrawImage(image, dest, source, GraphicsUnit.Pixel);
        }
        if (top > 0 && right > 0)
        {
            dest = new Rectangle(destBounds.Right - right, destBounds.Top, right, top);
            source = new Rectangle(sourceBounds.Right - right, sourceBounds.Top, right, top);
            graphics.DrawImage(image, dest, source, GraphicsUnit.Pixel);
        }
        if (bottom > 0 && left > 0)
        {
            dest = new Rectangle(destBounds.Left, destBounds.Bottom - bottom, left, bottom);
            source = new Rectangle(sourceBounds.Left, sourceBounds.Bottom - bottom, left, bottom);
            graphics.DrawImage(image, dest, source, GraphicsUnit.Pixel);
        }
        if (bottom > 0 && right > 0)
        {
            dest = new Rectangle(destBounds.Right - right, destBounds.Bottom - bottom, right, bottom);
            source = new Rectangle(sourceBounds.Right - right, sourceBounds.Bottom - bottom, right, bottom);
            graphics.DrawImage(image, dest, source, GraphicsUnit.Pixel);
        }
        int verticalMargins = top + bottom;
        if (left > 0)
        {
            dest = new Rectangle(destBounds.Left, destBounds.Top + top, left, destBounds.Height - verticalMargins);
            source = new Rectangle(sourceBounds.Left, sourceBounds.Top + top, left, sourceBounds.Height - verticalMargins);
            graphics.DrawImage(image, dest, source, GraphicsUnit.Pixel);
        }
        if (right > 0)
        {
            dest = new Rectangle(destBounds.Right - right, destBounds.Top + top, right, destBounds.Height - verticalMargins);
            source = new Rectangle(sourceBounds.Right - right, sourceBounds.Top + top, right, sourceBounds.Height - verticalMargins);
            graphics.DrawImage(image, dest, source, GraphicsUnit.Pixel);
        }
        int horizontalMargins = left + right;
        if (top > 0)
        {
            dest = new Rectangle(destBounds.Left + left, destBounds.Top, destBounds.Width - horizontalMargins, top);
            source = new Rectangle(sourceBounds.Left + left, sourceBounds.Top, sourceBounds.Width - horizontalMargins, top);
            graphics.DrawImage(image, dest, source, GraphicsUnit.Pixel);
        }
        if (bottom > 0)
        {
            dest = new Rectangle(destBounds.Left + left, destBounds.Bottom - bottom, destBounds.Width - horizontalMargins, bottom);
            source = new Rectangle(sourceBounds.Left + left, sourceBounds.Bottom - bottom, sourceBounds.Width - horizontalMargins, bottom);
            graphics.DrawImage(image, dest, source, GraphicsUnit.Pixel);
        }
        // The centre is always drawn and stretches both ways. For example, a 100x40 destination
        // and a 30x30 source with all margins 10 map a 10x10 source centre onto 80x20.
        dest = new Rectangle(destBounds.Left + left, destBounds.Top + top, destBounds.Width - horizontalMargins, destBounds.Height - verticalMargins);
        source = new Rectangle(sourceBounds.Left + left, sourceBounds.Top + top, sourceBounds.Width - horizontalMargins, sourceBounds.Height - verticalMargins);
        graphics.DrawImage(image, dest, source, GraphicsUnit.Pixel);
    }
}
