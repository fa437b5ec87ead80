/*
 * Draws a menu item as a filled rectangle of the given size with its text centred in white and, if
 * the item has a symbol bitmap, that bitmap centred on top.
 */
using System;
using System.Drawing;

public sealed class MenuSpriteRenderer : SpriteBase
{
    private readonly Brush2 brush;
    private readonly Size size;
    private readonly IMenuItem menuItem;
    private readonly IGraphicsContext graphicsContext;
    private Font font;
    private Size textOffset;

    internal MenuSpriteRenderer(Brush2 brush, IBackBuffer displayBuffer, Size size, IMenuItem menuSprite)
    {
        this.brush = brush;
        this.size = size;
        menuItem = menuSprite;
        graphicsContext = displayBuffer.GetGraphicsContext();
        // A 7-point generic sans-serif font, owned here and disposed along with the brush.
        font = new Font(FontFamily.GenericSansSerif, 7);
    }

    public override void DrawSprite(Point location)
    {
        graphicsContext.FillRectangle(brush, location, size);
        String text = menuItem.Text;
        SizeF textSize = graphicsContext.MeasureString(text, font);
        // Centring offset, truncated to whole pixels: a 60x20 box with 30x12 text gives (15,4).
        textOffset = new Size((int)((size.Width - textSize.Width) / 2), (int)((size.Height - textSize.Height) / 2));
        graphicsContext.DrawString(text, font, Brushes.White, location + textOffset);

        Bitmap bitmap = menuItem.Symbol;
        if (bitmap != null)
        {
            // Centred the same way: a 16x16 symbol in a 60x20 box at (0,0) gets a region starting
            // at (22,2).
            Rectangle region = new Rectangle(location.X + (size.Width - bitmap.Width) / 2, location.Y + (size.Height - bitmap.Height) / 2, bitmap.Width, bitmap.Height);
            graphicsContext.SetBitmap(bitmap, region);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (brush != null)
        {
            brush.Dispose();
        }

        if (font != null)
        {
            font.Dispose();
        }

        // base.Dispose(disposing) sets the disposed flag after this class's resources are
        // released.
        base.Dispose(disposing);
    }

    public interface IMenuItem
    {
        String Text
        {
            get;
        }
        
        Bitmap Symbol
        {
            get;
        }
    }
}
